// Stands for the code that Silverlight's build generates from App.xaml.
namespace QXSceneEditor
{
    public partial class App : System.Windows.Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/QXSceneEditor;component/App.xaml", System.UriKind.Relative));
        }
    }
}
