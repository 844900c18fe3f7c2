/*
 * Base canvas for scene objects: it positions itself through its parent Canvas's Left, Top and
 * ZIndex, builds relative paths into the web resource folder and the assembly's resources, and
 * owns one hidden MediaElement for sound. MakeSound sets a clip and calls SoundStart, which
 * decides whether the ended handler stays attached to loop it; SoundStop detaches it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace QXSceneEditor.Controls
{
    public abstract class GameBase : Canvas
    {
        #region 坐标
        public virtual Point Coordinate
        {
            get
            {
                // Reads the Canvas.Left and Canvas.Top attached values, which only place the
                // object when its parent is a Canvas.
                return new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
            }
            set
            {
                Canvas.SetLeft(this, value.X);
                Canvas.SetTop(this, value.Y);
            }
        }
        public int Z
        {
            get
            {
                return Canvas.GetZIndex(this);
            }
            set
            {
                Canvas.SetZIndex(this, value);
            }
        }
        internal string WebPath(string path)
        {
            // For example, WebPath("Media/a.mp3") gives "../QXSceneEditorResource/Media/a.mp3",
            // used as a relative URI.
            return string.Format("../QXSceneEditorResource/{0}", path);
        }
        internal string ProjectPath(string path)
        {
            return string.Format("/QXSceneEditor;component/{0}", path);

        }
        #endregion
        #region 图片
        public virtual BitmapImage GetImage(string uri)
        {
            BitmapImage source = new BitmapImage(new System.Uri(WebPath(uri), System.UriKind.Relative));
            // None replaces the default delayed creation, so the bitmap starts loading as soon as
            // it is made.
            source.CreateOptions = BitmapCreateOptions.None;
            return source;
        }
        #endregion
        #region 声音
        /// <summary>
        /// Collapsed and not hit-testable, so it takes no layout space or mouse input; AutoPlay
        /// starts a clip once its source is set.
        /// </summary>
        private MediaElement sound = new MediaElement() { IsHitTestVisible = false, Visibility = Visibility.Collapsed, AutoPlay = true };
        public double SoundVolume
        {
            get
            {
                return sound.Volume;
            }
            set
            {
                sound.Volume = value;
            }
        }
        public void MakeSound(string uri, bool loop)
        {
            sound.Source = new System.Uri(WebPath(string.Format("Media/{0}", uri)), System.UriKind.Relative);
            sound.Position = System.TimeSpan.Zero;
            SoundStart(loop);
        }
        public void SoundStart(bool loop)
        {
            if (loop)
            {
                // Removing before adding keeps a single subscription, so repeated SoundStart calls
                // do not restart the clip several times on each ending.
                sound.MediaEnded -= new RoutedEventHandler(sound_MediaEnded);
                sound.MediaEnded += new RoutedEventHandler(sound_MediaEnded);
            }
            else
            {
                // A clip that does not loop ends looping left from an earlier one.
                sound.MediaEnded -= new RoutedEventHandler(sound_MediaEnded);
            }
            sound.Play();
        }
        public void SoundStop()
        {
            sound.MediaEnded -= new RoutedEventHandler(sound_MediaEnded);
            sound.Stop();
        }
        public void sound_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Rewinding and playing again at each end is what makes a clip loop.
            MediaElement ele = sender as MediaElement;
            ele.Position = System.TimeSpan.Zero;
            ele.Play();

        }
        #endregion
        #region 函数
        public GameBase()
        {
            this.Children.Add(sound);
        }
        public XElement LoadXML(string uri)
        {
            return XElement.Load(Application.GetResourceStream(new System.Uri(ProjectPath(string.Format("Config/{0}", uri)), System.UriKind.Relative)).Stream);
        }
        #endregion
    }
}
