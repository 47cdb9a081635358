/*
 * Runs an action once for a user after a delay and allows at most one pending action per user
 * name. Execute creates a ScheduledOneOff, registers it in a concurrent dictionary keyed by user
 * name and starts its timer. After the action has run, the ScheduledOneOff raises TaskComplete and
 * RemoveTask drops the entry, so HasUser turns false and that user can be scheduled again.
 */
using System;
using System.Collections.Concurrent;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class OneOffScheduler
    {
        private readonly ConcurrentDictionary<string, ScheduledOneOff> _scheduledOneOffs = new ConcurrentDictionary<string, ScheduledOneOff>();

        public void Execute(string userName, Action action, int timeoutSeconds)
        {
            // Converts seconds to milliseconds; for example, 30 gives an interval of 30000.
            var scheduledOneOff = new ScheduledOneOff(userName, action, timeoutSeconds * 1000);
            scheduledOneOff.TaskComplete += RemoveTask;
            // Keyed by user name. A second call for the same user while the first is pending is
            // neither stored nor started.
            if (_scheduledOneOffs.TryAdd(userName, scheduledOneOff))
                scheduledOneOff.Timer.Start();
        }

        public bool HasUser(string userName)
        {
            return _scheduledOneOffs.ContainsKey(userName);
        }

        private void RemoveTask(object sender, EventArgs e)
        {
            var scheduledOneOff = (ScheduledOneOff)sender;
            scheduledOneOff.TaskComplete -= RemoveTask;
            // The entry is removed only after the action has returned, so HasUser stays true while
            // the action runs.
            _scheduledOneOffs.TryRemove(scheduledOneOff.UserName, out var result);
        }
    }
}
