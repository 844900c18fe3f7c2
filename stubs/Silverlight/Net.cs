// Stands in for Silverlight's System.Net: WebClient reads the site's files from this machine.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Silverlight;

namespace System.Net
{
    public delegate void OpenReadCompletedEventHandler(object sender, OpenReadCompletedEventArgs e);

    public class OpenReadCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly Stream result;
        internal OpenReadCompletedEventArgs(Stream result, Exception error, object userState) : base(error, false, userState) => this.result = result;
        /// <summary>Throws when the read failed, as Silverlight's does.</summary>
        public Stream Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return result;
            }
        }
    }

    public class WebClient
    {
        public event OpenReadCompletedEventHandler OpenReadCompleted;
        /// <summary>
        /// A relative address is taken from the program's package in the site's ClientBin folder;
        /// the file is read on the dispatcher and the result handed to OpenReadCompleted.
        /// </summary>
        public void OpenReadAsync(Uri address, object userState)
        {
            Uri package = new Uri(Path.Combine(Path.GetFullPath(Plugin.Site), "ClientBin", Application.Current.GetType().Assembly.GetName().Name + ".xap"));
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                Stream stream = null;
                Exception error = null;
                try { stream = File.OpenRead(new Uri(package, address).LocalPath); }
                catch (Exception ex) { error = ex; }
                OpenReadCompleted?.Invoke(this, new OpenReadCompletedEventArgs(stream, error, userState));
            });
        }
    }
}
