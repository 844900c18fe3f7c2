// Stands in for Silverlight's System.Windows.Input: the mouse events that the host raises.
using System;
using Silverlight;

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        private readonly Point position;
        internal MouseEventArgs(Point position) => this.position = position;
        /// <summary>Stops the event's bubbling to the elements above.</summary>
        public bool Handled { get; set; }
        /// <summary>The pointer relative to the element, or to the plug-in for null.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            Point origin = relativeTo == null ? new Point() : Plugin.Origin(relativeTo);
            return new Point(position.X - origin.X, position.Y - origin.Y);
        }
    }

    public sealed class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position) : base(position) { }
    }
}
