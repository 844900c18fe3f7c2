// Stands in for Silverlight's System.Windows.Threading: one dispatcher whose clock the host
// advances (virtual time), running queued work, timers and storyboard frames in time order.
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        /// <summary>Storyboards advance about 60 times a second.</summary>
        internal static readonly TimeSpan FrameTime = TimeSpan.FromMilliseconds(16);
        private readonly Queue<Action> work = new Queue<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
        internal readonly List<Storyboard> Storyboards = new List<Storyboard>();
        internal TimeSpan Now { get; private set; }
        public void BeginInvoke(Action a) => work.Enqueue(a);
        /// <summary>Runs what the program has to do in the next span of time, then sets the clock to its end.</summary>
        internal void Run(TimeSpan span)
        {
            TimeSpan end = Now + span;
            for (;;)
            {
                while (work.Count > 0) Guard(work.Dequeue());
                TimeSpan next = TimeSpan.MaxValue;
                foreach (DispatcherTimer timer in Timers) if (timer.Due < next) next = timer.Due;
                TimeSpan frame = Storyboards.Count == 0 ? TimeSpan.MaxValue : FrameTime * (Now.Ticks / FrameTime.Ticks + 1);
                if (frame < next) next = frame;
                if (next > end) break;
                Now = next;
                foreach (DispatcherTimer timer in Timers.ToArray())
                    if (timer.IsEnabled && timer.Due <= Now) Guard(timer.Fire);
                if (frame == Now)
                    foreach (Storyboard storyboard in Storyboards.ToArray()) Guard(storyboard.Frame);
            }
            Now = end;
        }
        /// <summary>An exception that escapes the program's handler goes to Application.UnhandledException.</summary>
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { Application.Current.Report(ex); }
        }
    }

    public class DispatcherTimer
    {
        private TimeSpan interval;
        internal TimeSpan Due;
        public event EventHandler Tick;
        public bool IsEnabled { get; private set; }
        private static Dispatcher Clock => Deployment.Current.Dispatcher;
        public TimeSpan Interval
        {
            get => interval;
            set { interval = value; Due = Clock.Now + Step; }
        }
        /// <summary>A timer without an interval ticks once a frame.</summary>
        private TimeSpan Step => interval > TimeSpan.Zero ? interval : Dispatcher.FrameTime;
        public void Start()
        {
            if (!IsEnabled) Clock.Timers.Add(this);
            IsEnabled = true;
            Due = Clock.Now + Step;
        }
        public void Stop()
        {
            IsEnabled = false;
            Clock.Timers.Remove(this);
        }
        internal void Fire()
        {
            Due = Clock.Now + Step;
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
