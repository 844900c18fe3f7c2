/*
 * Helpers shared by the test classes. They start the App in the plug-in, advance its clock, send
 * mouse input at scene cells and buttons, and search the visual tree for elements. Parallel test
 * runs are turned off because the helpers all work on the one Application.Current and the
 * plug-in's state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QXSceneEditor;
using QXSceneEditor.Controls;
using Silverlight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QXSceneEditor.Tests
{
    /// <summary>Starts the editor in the stand-in plug-in and finds what it shows.</summary>
    static class Editor
    {
        public static Window Open()
        {
            // The root visual is cast to Window, so Open expects App to set a Window as its root.
            Plugin.Start(() => new App());
            return (Window)Application.Current.RootVisual;
        }
        /// <summary>
        /// Tests call Wait(0) to run queued work, such as finished downloads, without advancing the
        /// clock.
        /// </summary>
        public static void Wait(double milliseconds) => Plugin.Run(TimeSpan.FromMilliseconds(milliseconds));
        /// <summary>The plug-in pixel at the middle of a cell of the scene.</summary>
        public static Point Cell(Scene scene, double x, double y)
        {
            // Adds 0.5 to aim at the cell's middle, then adds the scene's canvas position and
            // offsets to get plug-in pixels. For example, at gradient 0 and grid size 10 with no
            // offsets, cell (2,3) gives (25,35).
            Point p = scene.GetWindowCoordinate(scene.Gradient, new Point(x + 0.5, y + 0.5), scene.GridSize);
            return new Point(p.X + Canvas.GetLeft(scene) + scene.OffsetX, p.Y + Canvas.GetTop(scene) + scene.OffsetY);
        }
        public static void Press(Point p) => Plugin.MouseDown(p.X, p.Y);
        public static void Click(Point p)
        {
            Plugin.MouseDown(p.X, p.Y);
            Plugin.MouseUp(p.X, p.Y);
        }
        public static void ClickButton(Window window, string label) =>
            Click(new Point(Canvas.GetLeft(Find<Button>(window, b => (string)b.Content == label)) + 5, 15));
        public static T Find<T>(UIElement root, Func<T, bool> match) where T : UIElement
        {
            // Depth-first search: the root is tested first, then each child of a Panel in order. A
            // non-matching element that is not a Panel yields null.
            if (root is T t && match(t)) return t;
            return root is Panel panel ? panel.Children.Select(c => Find(c, match)).FirstOrDefault(f => f != null) : null;
        }
        public static System.Windows.Shapes.Polygon Area(Scene scene, int x, int y) =>
            Find<System.Windows.Shapes.Polygon>(scene, p => p.Name == x + "_" + y);
        public static string Fill(System.Windows.Shapes.Shape shape) => shape.Fill.ToString();
        public static MediaElement Sound(Panel owner) => owner.Children.OfType<MediaElement>().First();
        public static string Source(Image image) => image.Source.ToString();
        /// <summary>The reference canvas: first child of the scene's overlay.</summary>
        public static Canvas Reference(Scene scene) => (Canvas)scene.Children.OfType<Canvas>().First().Children[0];
    }
}
