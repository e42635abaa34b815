/*
 * Shuts the host down and provides the source, sensor and task helpers its parts call. Stop tears
 * down what Start began, step by step, and waits for all dispatched tasks before returning.
 * Dispatch and WaitForTasks share one task list, locked on itself.
 */
using App.Recording;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Hosting
{
    public partial class ProcessingHost
    {
        public void Stop()
        {
            // Cleared first, so the shared status lists no modules while they shut down.
            _systemStatus.ProcessingModules.Clear();

            StopUi();
            StopTimerTasks();
            // Sends the last part-minute of usage after disposing the usage timer.
            StopUsageTracker();
            StopBoundSources();
            StopSensors();
            WaitForTasks();
            StopStatusServer();
        }

        /// <summary>
        /// No status server is started by this program, so there is none to shut down.
        /// </summary>
        private interface IStatusServer
        {
            void Shutdown();
        }

        private IStatusServer GetStatusServer()
        {
            return null;
        }

        private void StopStatusServer()
        {
            if (GetStatusServer() != null)
            {
                GetStatusServer().Shutdown();
            }
        }

        /// <summary>
        /// Called from Start once all modules exist. The set holds each registry once, so each one
        /// starts once.
        /// </summary>
        private void StartBoundSources()
        {
            foreach (var source in _boundSources)
            {
                source.Start();
            }
        }

        private void StopSensors()
        {
            foreach (var source in _sensors.Values)
            {
                source.Stop();
            }
        }

        private void StopBoundSources()
        {
            foreach (var source in _boundSources)
            {
                source.Stop();
            }
            _boundSources.Clear();
        }

        private void StopTimerTasks()
        {
            // Timer.Dispose with a wait handle signals only after any running
            // CheckLastTimeCallback has finished, so no check runs once this returns.
            var evt = new ManualResetEvent(false);
            _lastSourceTimeCheckTimer.Dispose(evt);
            evt.WaitOne();
            evt.Dispose();
        }

        private void StopUi()
        {
            if (WebViewHost != null)
            {
                Trace.TraceInformation("Stopping UI server");
                WebViewHost.Stop();
            }
        }
        public void Bind(ITargetRegistry source)
        {
            _boundSources.Add(source);
        }
        /// <summary>
        /// Finds outputs and inputs by their configured id.
        /// </summary>
        public bool TryFind(string id, out ITargetRegistry source)
        {
            return _sources.TryGetValue(id, out source);
        }
        public bool TryGetSensor(string id, out WaveSourcePipeline source)
        {
            return _sensors.TryGetValue(id, out source);
        }

        public void Dispatch(Task t)
        {
            lock (_tasks)
            {
                _tasks.Add(t);
            }
        }

        public void WaitForTasks()
        {
            // Tasks dispatched during a wait land in the emptied list, so the loop repeats until a
            // snapshot comes back empty.
            while (true)
            {
                List<Task> tasks;
                lock (_tasks)
                {
                    tasks = new List<Task>(_tasks);
                    _tasks.Clear();
                }

                if (tasks.Count == 0)
                {
                    return;
                }
                // Waits outside the lock, so Dispatch never blocks on a running wait.
                Task.WaitAll(tasks.ToArray());
            }
        }
    }
}
