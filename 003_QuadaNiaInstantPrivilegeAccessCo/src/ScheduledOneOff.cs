/*
 * Holds one delayed action: a System.Timers.Timer set to timeoutMs runs the action when it elapses
 * and then raises TaskComplete so that its owner can forget it.
 */
using System;
using System.Timers;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class ScheduledOneOff
    {
        private readonly Action Action;
        internal Timer Timer;
        internal EventHandler TaskComplete;
        public string UserName { get; set; }

        public ScheduledOneOff(string userName, Action action, int timeoutMs)
        {
            Action = action;
            UserName = userName;
            Timer = new Timer { Interval = timeoutMs };
            Timer.Elapsed += TimerElapsed;
        }

        /// <summary>
        /// The timer is stopped and disposed before the action runs, because a System.Timers.Timer
        /// repeats by default and would otherwise run the action again after another interval.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            Timer.Stop();
            Timer.Elapsed -= TimerElapsed;
            Timer.Dispose();
            Timer = null;
            Action();
            TaskComplete(this, EventArgs.Empty);
        }
    }
}
