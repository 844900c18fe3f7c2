// Stands in for Silverlight's System.Windows.Controls and System.Windows.Shapes: elements that keep
// their state and draw nothing.
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Children know their parent; one added to the shown tree gets Loaded on the dispatcher.</summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;
        internal UIElementCollection(UIElement owner) => this.owner = owner;
        protected override void InsertItem(int index, UIElement item)
        {
            // Silverlight throws when an element that already has a parent is added to another
            // panel. This stub adds it anyway and simply makes this panel its parent.
            base.InsertItem(index, item);
            item.Parent = owner;
            UIElement top = owner;
            while (top.Parent != null) top = top.Parent;
            if (top == Application.Current?.RootVisual) Deployment.Current.Dispatcher.BeginInvoke(((FrameworkElement)item).Load);
        }
        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
        protected override void ClearItems()
        {
            foreach (UIElement item in this) item.Parent = null;
            base.ClearItems();
        }
    }

    public abstract class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; }
        protected Panel() => Children = new UIElementCollection(this);
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.Register("Top", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.Register("ZIndex", typeof(int), typeof(Canvas), null);
        public static double GetLeft(UIElement element) => (double)element.GetValue(LeftProperty);
        public static void SetLeft(UIElement element, double length) => element.SetValue(LeftProperty, length);
        public static double GetTop(UIElement element) => (double)element.GetValue(TopProperty);
        public static void SetTop(UIElement element, double length) => element.SetValue(TopProperty, length);
        public static int GetZIndex(UIElement element) => (int)element.GetValue(ZIndexProperty);
        public static void SetZIndex(UIElement element, int value) => element.SetValue(ZIndexProperty, value);
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; } = Stretch.Uniform;
    }

    /// <summary>
    /// Silverlight's MediaElementState also has Closed, Opening, Buffering, Paused and other
    /// states. This stub has only Stopped and Playing: it starts in Stopped and goes straight to
    /// Playing when a Source is set with AutoPlay on.
    /// </summary>
    public enum MediaElementState { Stopped, Playing }

    /// <summary>Keeps its clip, position, volume and playing state; no sound is made. Plugin.EndMedia ends a clip.</summary>
    public sealed class MediaElement : FrameworkElement
    {
        private Uri source;
        public bool AutoPlay { get; set; } = true;
        public double Volume { get; set; } = 0.5;
        public TimeSpan Position { get; set; }
        public MediaElementState CurrentState { get; internal set; }
        public event RoutedEventHandler MediaEnded;
        public Uri Source
        {
            get => source;
            set { source = value; CurrentState = AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped; }
        }
        public void Play() => CurrentState = MediaElementState.Playing;
        public void Stop()
        {
            CurrentState = MediaElementState.Stopped;
            Position = TimeSpan.Zero;
        }
        internal void End()
        {
            CurrentState = MediaElementState.Stopped;
            MediaEnded?.Invoke(this, new RoutedEventArgs());
        }
    }

    /// <summary>Handles its own button-down and raises Click on the button-up that follows on it.</summary>
    public class Button : FrameworkElement
    {
        private bool pressed;
        public object Content { get; set; }
        public event RoutedEventHandler Click;
        public Button()
        {
            MouseLeftButtonDown += (s, e) => { e.Handled = pressed = true; };
            MouseLeftButtonUp += (s, e) =>
            {
                if (pressed) Click?.Invoke(this, new RoutedEventArgs());
                e.Handled = true;
                pressed = false;
            };
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public sealed class Polygon : Shape
    {
        public PointCollection Points { get; set; } = new PointCollection();
    }
}
