// Stands in for Silverlight's System.Windows: dependency properties, the element tree and the
// Application, with no rendering and no layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Point(double x, double y) { X = x; Y = y; }
        public override bool Equals(object o) => o is Point p && p.X == X && p.Y == Y;
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Point a, Point b) => a.Equals(b);
        public static bool operator !=(Point a, Point b) => !a.Equals(b);
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        internal readonly object DefaultValue;
        internal readonly PropertyChangedCallback Callback;
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) => Callback = propertyChangedCallback;
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : this(propertyChangedCallback) => DefaultValue = defaultValue;
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        public object OldValue { get; }
        public object NewValue { get; }
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
    }

    public sealed class DependencyProperty
    {
        private static readonly Dictionary<(Type, string), DependencyProperty> registered = new Dictionary<(Type, string), DependencyProperty>();
        internal readonly Type PropertyType;
        internal readonly PropertyMetadata Metadata;
        private DependencyProperty(Type propertyType, PropertyMetadata metadata) { PropertyType = propertyType; Metadata = metadata; }
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return registered[(ownerType, name)] = new DependencyProperty(propertyType, typeMetadata);
        }
        /// <summary>The property of that name registered on the type or one of its bases, as a PropertyPath finds it.</summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
                if (registered.TryGetValue((type, name), out DependencyProperty property)) return property;
            throw new InvalidOperationException("No dependency property " + name);
        }
        internal object DefaultValue => Metadata?.DefaultValue ?? (PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null);
    }

    /// <summary>
    /// A value that a storyboard sets wins over the local one until that storyboard stops; a
    /// change of the winning value raises the property's callback.
    /// </summary>
    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, (object Value, object Animation)> animated = new Dictionary<DependencyProperty, (object, object)>();
        public object GetValue(DependencyProperty dp) =>
            animated.TryGetValue(dp, out var held) ? held.Value : values.TryGetValue(dp, out object value) ? value : dp.DefaultValue;
        public void SetValue(DependencyProperty dp, object value) => Change(dp, () => values[dp] = value);
        internal void Animate(DependencyProperty dp, object value, object animation) => Change(dp, () => animated[dp] = (value, animation));
        internal void StopAnimation(DependencyProperty dp, object animation)
        {
            if (animated.TryGetValue(dp, out var held) && held.Animation == animation) Change(dp, () => animated.Remove(dp));
        }
        private void Change(DependencyProperty dp, Action set)
        {
            object old = GetValue(dp);
            set();
            object value = GetValue(dp);
            if (!Equals(old, value) && dp.Metadata?.Callback != null)
                dp.Metadata.Callback(this, new DependencyPropertyChangedEventArgs(old, value));
        }
    }

    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class RoutedEventArgs : EventArgs { }

    public abstract class UIElement : DependencyObject
    {
        internal UIElement Parent;
        /// <summary>
        /// In Silverlight, RenderTransform, Projection, Visibility, IsHitTestVisible and Opacity
        /// are dependency properties that storyboards can animate. This stub makes them plain
        /// properties and registers none of them, so a PropertyPath naming one of them makes Find
        /// throw.
        /// </summary>
        public Transform RenderTransform { get; set; }
        public Projection Projection { get; set; }
        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public event MouseEventHandler MouseMove, MouseEnter, MouseLeave;
        public event MouseButtonEventHandler MouseLeftButtonDown, MouseLeftButtonUp;
        internal void RaiseMouse(string name, MouseEventArgs e)
        {
            switch (name)
            {
                case "move": MouseMove?.Invoke(this, e); break;
                case "enter": MouseEnter?.Invoke(this, e); break;
                case "leave": MouseLeave?.Invoke(this, e); break;
                case "down": MouseLeftButtonDown?.Invoke(this, (MouseButtonEventArgs)e); break;
                case "up": MouseLeftButtonUp?.Invoke(this, (MouseButtonEventArgs)e); break;
            }
        }
    }

    public abstract class FrameworkElement : UIElement
    {
        private bool loaded;
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        /// <summary>There is no layout: the actual size is the size set, else 0.</summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
        public string Name { get; set; }
        public event RoutedEventHandler Loaded;
        /// <summary>Raises Loaded once on this element and on each element below it.</summary>
        internal void Load()
        {
            if (!loaded)
            {
                loaded = true;
                Loaded?.Invoke(this, new RoutedEventArgs());
            }
            if (this is System.Windows.Controls.Panel panel)
                foreach (UIElement child in new List<UIElement>(panel.Children)) ((FrameworkElement)child).Load();
        }
    }

    public struct Duration
    {
        /// <summary>
        /// Silverlight's Duration can also be Automatic or Forever, and its TimeSpan throws for
        /// those. This stub has neither, and a Duration that was never set gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan TimeSpan { get; }
        public Duration(TimeSpan timeSpan) => TimeSpan = timeSpan;
    }

    public sealed class PropertyPath
    {
        public string Path { get; }
        public PropertyPath(string path) => Path = path;
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);
    public sealed class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
    }

    public sealed class Deployment
    {
        public static Deployment Current { get; internal set; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class Application
    {
        private UIElement rootVisual;
        public static Application Current { get; private set; }
        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public Application() => Current = this;
        /// <summary>Setting it shows the element: its whole tree gets Loaded on the dispatcher.</summary>
        public UIElement RootVisual
        {
            get => rootVisual;
            // Silverlight lets RootVisual be set only once. This stub takes every set and queues
            // Loaded for each new tree.
            set { rootVisual = value; Deployment.Current.Dispatcher.BeginInvoke(((FrameworkElement)value).Load); }
        }
        internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());
        internal void RaiseExit() => Exit?.Invoke(this, EventArgs.Empty);
        /// <summary>Hands an exception that escaped a handler to UnhandledException; one left unhandled stops the program.</summary>
        internal void Report(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, args);
            if (!args.Handled) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(ex);
        }
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // Silverlight parses the XAML and applies it to the component. This stub only checks
            // that the resource can be opened, throwing IOException when it cannot, and reads
            // nothing from it.
            StreamResourceInfo info = GetResourceStream(resourceLocator) ?? throw new IOException("No component " + resourceLocator);
            info.Stream.Dispose();
        }
        /// <summary>Opens "/Assembly;component/path" from the resources embedded in that assembly, or gives null.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string[] parts = uriResource.OriginalString.TrimStart('/').Split(";component/");
            // Silverlight looks the path up among the assembly's compiled resources. Here the text
            // after ";component/" is used as-is as a manifest resource name in the assembly named
            // before it.
            Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
            return stream == null ? null : new StreamResourceInfo(stream);
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public Stream Stream { get; }
        public StreamResourceInfo(Stream stream) => Stream = stream;
    }
}
