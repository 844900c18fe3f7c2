/*
 * Checks behaviour shared by the HUD and Scene controls: sound playback and looping, image loading
 * that shows a legend before the downloaded picture, and conversion between game cells and window
 * pixels on a rotated grid. The sound test drives a MediaElement by ending its media. The image
 * test lets downloads complete with Wait. The coordinate test needs no running plug-in.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QXSceneEditor.Controls;
using Silverlight;
using Xunit;
using static QXSceneEditor.Tests.Editor;

namespace QXSceneEditor.Tests
{
    public class BaseTests
    {
        [Fact]
        public void SoundsPlayFromTheStartAndLoopUntilStopped()
        {
            HUD hud = new HUD();
            MediaElement sound = Sound(hud);
            // Position is moved forward first, so the next assertion shows that MakeSound rewinds
            // to zero.
            sound.Position = TimeSpan.FromSeconds(3);
            hud.SoundVolume = 0.2;
            // The path is resolved under ../QXSceneEditorResource/Media/, and the volume set
            // beforehand is applied to the element.
            hud.MakeSound("Music/1.mp3", true);
            Assert.Equal(("../QXSceneEditorResource/Media/Music/1.mp3", TimeSpan.Zero, MediaElementState.Playing, 0.2), (sound.Source.OriginalString, sound.Position, sound.CurrentState, sound.Volume));
            // With loop true, reaching the end restarts playback, so the state stays Playing.
            Plugin.EndMedia(sound);
            Assert.Equal(MediaElementState.Playing, sound.CurrentState);
            // With loop false, ending the media leaves it Stopped, and SoundStart(false) after
            // SoundStop behaves the same way.
            hud.MakeSound("Audio/3.mp3", false);
            Plugin.EndMedia(sound);
            Assert.Equal(MediaElementState.Stopped, sound.CurrentState);
            hud.SoundStop();
            hud.SoundStart(false);
            Plugin.EndMedia(sound);
            Assert.Equal(MediaElementState.Stopped, sound.CurrentState);
        }

        [Fact]
        public void SetImageShowsTheLegendThenOneDownloadThenTheImage()
        {
            Scene scene = Open().scene;
            Image first = new Image(), second = new Image(), later = new Image();
            scene.SetImage(first, "Icon/0.png", "Map/0/Thumbnail.jpg");
            // Both requests are made before any download finishes, yet second already points at
            // the image path with Fill; after Wait, first reports a downloaded bitmap.
            scene.SetImage(second, "Icon/0.png", "Map/0/Thumbnail.jpg");
            Assert.Equal(("../QXSceneEditorResource/Map/0/Thumbnail.jpg", Stretch.Fill), (Source(second), second.Stretch));
            Wait(0);
            Assert.StartsWith("downloaded", Source(first));
            Assert.EndsWith("Thumbnail.jpg", Source(second));
            // A third request for the same pair shows the legend path with Stretch.None.
            scene.SetImage(later, "Icon/0.png", "Map/0/Thumbnail.jpg");
            Assert.Equal(("../QXSceneEditorResource/Icon/0.png", Stretch.None), (Source(later), later.Stretch));

            // The resource is absent on disk for the first request and is written before the
            // second, after which the image reports a download; the file is deleted again before
            // asserting.
            string file = Path.Combine(Plugin.Site, "QXSceneEditorResource", "Later.png");
            scene.SetImage(later, "Later.png", "Icon/0.png");
            Wait(0);
            File.WriteAllBytes(file, new byte[1]);
            scene.SetImage(later, "Later.png", "Icon/0.png");
            Wait(0);
            File.Delete(file);
            Assert.StartsWith("downloaded", Source(later));
        }

        [Fact]
        public void CoordinatesConvertBetweenGameAndWindow()
        {
            Scene scene = new Scene();
            // Degrees convert to radians, so 180 gives π.
            Assert.Equal(Math.PI, scene.GetRadian(180));
            // At gradient 0 the cell point is only scaled by the grid size, so (2,3)×10 is
            // (20,30). The game conversion truncates (25,37) to whole cells (2,3), while the
            // accurate one keeps (2.5,3.7).
            Assert.Equal(new Point(20, 30), scene.GetWindowCoordinate(0, new Point(2, 3), 10));
            Assert.Equal(new Point(2, 3), scene.GetGameCoordinate(0, new Point(25, 37), 10));
            Assert.Equal(new Point(2.5, 3.7), scene.GetAccurateGameCoordinate(0, new Point(25, 37), 10));
            // Rotating (20,20) by 45 degrees puts it on the vertical axis: x is 20cos45 − 20sin45
            // = 0 and y is 20√2 ≈ 28.28.
            Point window = scene.GetWindowCoordinate(45, new Point(2, 2), 10);
            Assert.Equal((0, 28.28), (Math.Round(window.X, 2), Math.Round(window.Y, 2)));
            // On a round trip through window pixels, the truncating converter turns (2.5,1.5) into
            // (2,1), while the accurate one returns the original point to nine places.
            Assert.Equal(new Point(2, 1), scene.GetGameCoordinate(45, scene.GetWindowCoordinate(45, new Point(2.5, 1.5), 10), 10));
            Point back = scene.GetAccurateGameCoordinate(45, scene.GetWindowCoordinate(45, new Point(2.5, 1.5), 10), 10);
            Assert.Equal((2.5, 1.5), (Math.Round(back.X, 9), Math.Round(back.Y, 9)));
        }
    }
}
