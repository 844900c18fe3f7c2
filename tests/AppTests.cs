/*
 * Starts the editor through the plug-in and checks its lifetime. The root window holds its scene
 * on map 0. An exception thrown from an event handler is caught and written to the error stream as
 * a script line for the hosting page.
 */
using System;
using System.IO;
using System.Windows;
using QXSceneEditor.Controls;
using Silverlight;
using Xunit;
using static QXSceneEditor.Tests.Editor;

namespace QXSceneEditor.Tests
{
    public class AppTests
    {
        [Fact]
        public void StartShowsTheWindowWithItsSceneAndExitCloses()
        {
            Window window = Open();
            Assert.Contains(window.scene, window.Children);
            Assert.Equal(0, window.scene.MapCode);
            Plugin.Exit();
        }

        [Fact]
        public void UnhandledErrorsAreHandledAndReportedToThePage()
        {
            Window window = Open();
            TextWriter console = Console.Error;
            StringWriter page = new StringWriter();
            // The error stream is swapped for a StringWriter so the report can be read back, and
            // the finally block restores it even if the handler's exception escapes.
            Console.SetError(page);
            try
            {
                window.MouseMove += delegate { throw new InvalidOperationException("a \"quoted\" word"); };
                Plugin.MouseMove(400, 300);
                Wait(0);
            }
            finally
            {
                Console.SetError(console);
            }
            // The message's double quotes come back as single quotes inside the generated Error
            // call's string literal.
            Assert.Contains("throw new Error(\"Unhandled Error in Silverlight Application a 'quoted' word", page.ToString());
        }
    }
}
