// Stands in for the Silverlight plug-in itself: it starts the Application, runs its clock, hands it
// mouse input in plug-in pixels, ends media clips and tells what the page shows, as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Silverlight
{
    public static class Plugin
    {
        /// <summary>The folder the site is served from; the program's package sits in its ClientBin.</summary>
        public static string Site = Environment.GetEnvironmentVariable("SILVERLIGHT_SITE") ?? Path.Combine(AppContext.BaseDirectory, "site");
        private static List<UIElement> underPointer = new List<UIElement>();

        /// <summary>Starts a fresh plug-in with the application that create makes, and shows its root visual.</summary>
        public static Application Start(Func<Application> create)
        {
            Deployment.Current = new Deployment();
            underPointer = new List<UIElement>();
            Application application = create();
            Dispatcher.Guard(application.RaiseStartup);
            Run(TimeSpan.Zero);
            return application;
        }

        /// <summary>
        /// Time here is virtual: the dispatcher's clock jumps over the whole span at once and runs
        /// what falls due in it, whereas the real plug-in's clock follows wall time.
        /// </summary>
        public static void Run(TimeSpan span) => Deployment.Current.Dispatcher.Run(span);

        public static void Exit() => Dispatcher.Guard(Application.Current.RaiseExit);

        /// <summary>The clip that is playing comes to its end, as the media pipeline would tell.</summary>
        public static void EndMedia(MediaElement media)
        {
            if (media.CurrentState == MediaElementState.Playing) Dispatcher.Guard(media.End);
        }

        public static void MouseMove(double x, double y) => Dispatcher.Guard(() => Move(new Point(x, y)));

        public static void MouseDown(double x, double y) => Dispatcher.Guard(() => Bubble(Move(new Point(x, y)), "down", new MouseButtonEventArgs(new Point(x, y))));

        public static void MouseUp(double x, double y) => Dispatcher.Guard(() => Bubble(Move(new Point(x, y)), "up", new MouseButtonEventArgs(new Point(x, y))));

        /// <summary>Moves the pointer: MouseLeave and MouseEnter as it leaves and comes onto elements, then MouseMove.</summary>
        private static List<UIElement> Move(Point point)
        {
            List<UIElement> chain = new List<UIElement>();
            for (UIElement e = HitTest(Application.Current.RootVisual, point); e != null; e = e.Parent) chain.Add(e);
            List<UIElement> before = underPointer;
            underPointer = chain;
            foreach (UIElement e in before.Except(chain)) e.RaiseMouse("leave", new MouseEventArgs(point));
            foreach (UIElement e in Enumerable.Reverse(chain).Except(before)) e.RaiseMouse("enter", new MouseEventArgs(point));
            Bubble(chain, "move", new MouseEventArgs(point));
            return chain;
        }

        private static void Bubble(List<UIElement> chain, string name, MouseEventArgs args)
        {
            foreach (UIElement e in chain)
            {
                e.RaiseMouse(name, args);
                if (args.Handled) break;
            }
        }

        /// <summary>Where the element's origin is in plug-in pixels: Canvas.Left/Top and translations of it and its parents.</summary>
        internal static Point Origin(UIElement element)
        {
            double x = 0, y = 0;
            for (; element != null; element = element.Parent)
            {
                // Only Canvas.Left/Top and a TranslateTransform count here; Silverlight's layout
                // also applies margins, alignment and other render transforms such as scale or
                // rotation.
                x += Canvas.GetLeft(element) + ((element.RenderTransform as TranslateTransform)?.X ?? 0);
                y += Canvas.GetTop(element) + ((element.RenderTransform as TranslateTransform)?.Y ?? 0);
            }
            return new Point(x, y);
        }

        /// <summary>The topmost element under the point: later children and higher ZIndex first.</summary>
        private static UIElement HitTest(UIElement element, Point point)
        {
            if (element == null || element.Visibility == Visibility.Collapsed || !element.IsHitTestVisible) return null;
            if (element is Panel panel)
            {
                foreach (UIElement child in panel.Children.Select((c, i) => (c, i)).OrderByDescending(t => Canvas.GetZIndex(t.c)).ThenByDescending(t => t.i).Select(t => t.c))
                {
                    UIElement hit = HitTest(child, point);
                    if (hit != null) return hit;
                }
            }
            Point origin = Origin(element);
            Point p = new Point(point.X - origin.X, point.Y - origin.Y);
            // Only Polygon, Image and Button elements take the pointer here, and a panel never
            // does itself; in Silverlight other shapes, text and panels with a Background are hit
            // as well.
            if (element is Polygon polygon) return Inside(polygon.Points, p) ? element : null;
            FrameworkElement f = (FrameworkElement)element;
            return (element is Image || element is Button) && p.X >= 0 && p.Y >= 0 && p.X < f.Width && p.Y < f.Height ? element : null;
        }

        private static bool Inside(IList<Point> points, Point p)
        {
            bool inside = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
                if ((points[i].Y > p.Y) != (points[j].Y > p.Y) && p.X < (points[j].X - points[i].X) * (p.Y - points[i].Y) / (points[j].Y - points[i].Y) + points[i].X)
                    inside = !inside;
            return inside;
        }

        /// <summary>The visual tree, one line an element: type, name, position, size, and what it shows.</summary>
        public static string Dump()
        {
            StringBuilder text = new StringBuilder();
            Dump(Application.Current.RootVisual, 0, text);
            return text.ToString();
        }

        private static string Number(double value) => (Math.Round(value, 1) + 0.0).ToString(CultureInfo.InvariantCulture);

        private static void Dump(UIElement element, int depth, StringBuilder text)
        {
            FrameworkElement f = (FrameworkElement)element;
            Point origin = Origin(element);
            double x = origin.X, y = origin.Y, width = f.Width, height = f.Height;
            if (element is Polygon area && area.Points.Count > 0)
            {
                x += area.Points.Min(p => p.X);
                y += area.Points.Min(p => p.Y);
                width = area.Points.Max(p => p.X) - area.Points.Min(p => p.X);
                height = area.Points.Max(p => p.Y) - area.Points.Min(p => p.Y);
            }
            text.Append(' ', depth * 2).Append(element.GetType().Name);
            if (!string.IsNullOrEmpty(f.Name)) text.Append(" \"").Append(f.Name).Append('"');
            text.Append(" at ").Append(Number(x)).Append(',').Append(Number(y));
            if (!double.IsNaN(width)) text.Append(" size ").Append(Number(width)).Append('x').Append(Number(height));
            switch (element)
            {
                case Shape shape: text.Append(" fill ").Append(shape.Fill).Append(" stroke ").Append(shape.Stroke); break;
                case Image image: text.Append(" source ").Append(image.Source).Append(" stretch ").Append(image.Stretch); break;
                case Button button: text.Append(" \"").Append(button.Content).Append('"'); break;
                case MediaElement media: text.Append(" source ").Append(media.Source).Append(' ').Append(media.CurrentState); break;
            }
            text.AppendLine();
            if (element is Panel panel)
                foreach (UIElement child in panel.Children) Dump(child, depth + 1, text);
        }
    }
}
