// Stand-in of Silverlight's UI dispatcher and DispatcherTimer (System.Windows.Threading): one queue and
// a clock that only the stand-in phone moves on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();
        internal static DateTimeOffset Now = new DateTimeOffset(2013, 1, 1, 12, 0, 0, TimeSpan.Zero);
        private readonly Queue<Action> _queue = new Queue<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        public void BeginInvoke(Action action)
        {
            _queue.Enqueue(action);
        }

        /// <summary>Runs the queue and the timers that are due, until nothing is left to do now.</summary>
        internal void Run()
        {
            while (true)
            {
                while (_queue.Count > 0) _queue.Dequeue()();
                var timer = NextTimer(Now);
                if (timer == null) return;
                timer.Fire();
            }
        }

        /// <summary>Moves the clock on, firing the timers that fall due on the way, in order.</summary>
        internal void Wait(TimeSpan time)
        {
            var end = Now + time;
            Run();
            for (var timer = NextTimer(end); timer != null; timer = NextTimer(end))
            {
                Now = timer.Due;
                Run();
            }
            Now = end;
            Run();
        }

        private DispatcherTimer NextTimer(DateTimeOffset until)
        {
            return Timers.Where(t => t.Due <= until).OrderBy(t => t.Due).FirstOrDefault();
        }
    }

    public class DispatcherTimer
    {
        private DateTimeOffset _from;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get { return Dispatcher.Current.Timers.Contains(this); } }
        public event EventHandler Tick;

        /// <summary>The next tick is due Interval after the start or after the previous tick.</summary>
        internal DateTimeOffset Due { get { return _from + Interval; } }

        /// <summary>Starting a running timer changes nothing.</summary>
        public void Start()
        {
            if (IsEnabled) return;
            _from = Dispatcher.Now;
            Dispatcher.Current.Timers.Add(this);
        }

        public void Stop()
        {
            Dispatcher.Current.Timers.Remove(this);
        }

        internal void Fire()
        {
            _from = Dispatcher.Now;
            if (Tick != null) Tick(this, EventArgs.Empty);
        }
    }
}
