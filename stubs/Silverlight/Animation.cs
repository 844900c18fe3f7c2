// Stands in for Silverlight's System.Windows.Media.Animation: storyboards of point animations,
// advanced frame by frame by the dispatcher's clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;
        public Duration Duration { get; set; }
        /// <summary>The value at that time since Begin, starting from the value the target had then.</summary>
        internal virtual Point ValueAt(Point from, TimeSpan elapsed) => from;
        internal DependencyProperty Property => DependencyProperty.Find(Target.GetType(), TargetProperty.Path);
        internal static Point Between(Point a, Point b, double t) => new Point(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);
    }

    public sealed class Storyboard : Timeline
    {
        private TimeSpan begun;
        private int run;
        private List<Point> from;
        public List<Timeline> Children { get; } = new List<Timeline>();
        public event EventHandler Completed;
        public static void SetTarget(Timeline timeline, DependencyObject target) => timeline.Target = target;
        public static void SetTargetProperty(Timeline timeline, PropertyPath path) => timeline.TargetProperty = path;
        private static Dispatcher Clock => Deployment.Current.Dispatcher;
        public void Begin()
        {
            run++;
            begun = Clock.Now;
            from = Children.Select(c => (Point)c.Target.GetValue(c.Property)).ToList();
            if (!Clock.Storyboards.Contains(this)) Clock.Storyboards.Add(this);
        }
        /// <summary>Stops where it is and holds its values; a paused storyboard never completes.</summary>
        public void Pause()
        {
            run++;
            Clock.Storyboards.Remove(this);
        }
        /// <summary>Stops and hands each target property back to its local value.</summary>
        public void Stop()
        {
            Pause();
            foreach (Timeline child in Children) child.Target.StopAnimation(child.Property, this);
        }
        /// <summary>One frame: sets each child's value; at the end the last values stay and Completed is raised.</summary>
        internal void Frame()
        {
            int thisRun = run;
            TimeSpan elapsed = Clock.Now - begun;
            for (int i = 0; i < Children.Count && run == thisRun; i++)
                Children[i].Target.Animate(Children[i].Property, Children[i].ValueAt(from[i], elapsed), this);
            if (run == thisRun && Children.All(c => elapsed >= c.Duration.TimeSpan))
            {
                Pause();
                Completed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public sealed class PointAnimation : Timeline
    {
        public Point? To { get; set; }
        internal override Point ValueAt(Point from, TimeSpan elapsed)
        {
            double t = elapsed >= Duration.TimeSpan ? 1 : elapsed / Duration.TimeSpan;
            return Between(from, To ?? from, t);
        }
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) => new KeyTime { TimeSpan = timeSpan };
    }

    public abstract class PointKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public Point Value { get; set; }
    }

    public sealed class LinearPointKeyFrame : PointKeyFrame { }

    public sealed class PointAnimationUsingKeyFrames : Timeline
    {
        public List<PointKeyFrame> KeyFrames { get; } = new List<PointKeyFrame>();
        /// <summary>Linear between the key frames in time order, from the start value to the first.</summary>
        internal override Point ValueAt(Point from, TimeSpan elapsed)
        {
            Point previous = from;
            TimeSpan previousTime = TimeSpan.Zero;
            foreach (PointKeyFrame frame in KeyFrames.OrderBy(f => f.KeyTime.TimeSpan))
            {
                if (elapsed < frame.KeyTime.TimeSpan)
                    return Between(previous, frame.Value, (elapsed - previousTime) / (frame.KeyTime.TimeSpan - previousTime));
                previous = frame.Value;
                previousTime = frame.KeyTime.TimeSpan;
            }
            return previous;
        }
    }
}
