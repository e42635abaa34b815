/*
 * Builds and runs the processing for one configuration and licence; StartupManager creates a new
 * host on each start or reload. Start reads outputs and inputs into an id map and a bound set, and
 * counts sensors against the licence. It then starts the modules, which look sources up through
 * the host, and finally the sources, the web view and the minute timers. An exception anywhere in
 * Start leaves the later steps undone.
 */
using App.Recording;
using App.Signing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Icon.Elements.Common;
using Icon.Elements.Licensing;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Icon.Elements.Common.InputBackup;
using Icon.Elements.Waves.RawWaveProcessingService.WebServer;

namespace Hosting
{
    public partial class ProcessingHost : ILicenseHandler
    {
        private IconLicense<LicenseRequest, LicenseGrants> _iconLicense;

        private ConfWaveProcessingService _config;
        /// <summary>
        /// Shared with StartupManager, which reads and writes it too.
        /// </summary>
        private SystemStatus _systemStatus;

        /// <summary>
        /// Holds outputs and inputs alike; they are started after the modules, then stopped and
        /// emptied in Stop.
        /// </summary>
        private HashSet<ITargetRegistry> _boundSources = new HashSet<ITargetRegistry>();
        /// <summary>
        /// Keyed by module id, which FixProcessingModuleIds makes unique before insertion.
        /// </summary>
        internal Dictionary<string, ProcessingModule> Modules;
        private Timer _lastSourceTimeCheckTimer;
        internal WebViewHost WebViewHost;
        /// <summary>
        /// Sensors counted so far; Reset increments it and compares it with the licence maximum.
        /// </summary>
        private int _numberOfSensors;
        /// <summary>
        /// Outputs are added first, so an input with the same id replaces the output here while
        /// both stay bound.
        /// </summary>
        private Dictionary<string, ITargetRegistry> _sources;
        private Dictionary<string, WaveSourcePipeline> _sensors;
        private SourceRegistry _registry = new SourceRegistry();
        /// <summary>
        /// Locked on itself by Dispatch and WaitForTasks.
        /// </summary>
        private List<Task> _tasks;
        private UsageSpool _usageSpool;
        private Timer _usageTimer;
        /// <summary>
        /// Start of the usage period not yet recorded.
        /// </summary>
        private DateTimeOffset _usageStart;

        /// <summary>
        /// Only stores its arguments; nothing is read or started until Start.
        /// </summary>
        public ProcessingHost(ConfWaveProcessingService config, SystemStatus systemStatus, IconLicense<LicenseRequest, LicenseGrants> license)
        {
            _config = config;
            _systemStatus = systemStatus;
            _iconLicense = license;
            Modules = new Dictionary<string, ProcessingModule>();
            _sources = new Dictionary<string, ITargetRegistry>();
            _sensors = new Dictionary<string, WaveSourcePipeline>();
            _tasks = new List<Task>();
        }

        #region Properties

        public IconLicense<LicenseRequest, LicenseGrants> License
        {
            get { return _iconLicense; }
            private set { _iconLicense = value; }
        }

        public object Tag
        {
            get
            {
                return _systemStatus;
            }
        }

        #endregion

        /// <summary>
        /// Setup runs in a fixed order: outputs, inputs and sensors are read before modules start,
        /// so modules can look up sources through TryFind and TryGetSensor. The minute timer starts
        /// last.
        /// </summary>
        public void Start()
        {
            ReadOutputModules();
            ReadInputModules();
            ReadSensorSetups();

            StartModules();
            StartBoundSources();
            StartGui();

            StartTimerTasks();
            StartUsageTracker();
        }

        /// <summary>
        /// With a usage tracker grant, each minute of processing, and the last part-minute at stop,
        /// is sent to the usage server; the spool keeps what cannot be sent.
        /// </summary>
        private void StartUsageTracker()
        {
            // Without the grant no spool or timer exists, which StopUsageTracker checks through
            // _usageSpool.
            var tracker = License.Grants.RequireUsageTracker;
            if (tracker == null) return;
            _usageSpool = new UsageSpool(tracker.Key, TimeSpan.FromDays(tracker.MaxBufferDuration_Days));
            _usageSpool.Start();
            _usageStart = DateTimeOffset.UtcNow;
            // The first tick comes one minute after start, then one every minute.
            _usageTimer = new Timer(_ => RecordUsage(), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
        }

        private void RecordUsage()
        {
            // The lock serialises timer ticks with the final call from StopUsageTracker.
            lock (_usageSpool)
            {
                var end = DateTimeOffset.UtcNow;
                // When the spool is not healthy nothing is sent, yet _usageStart still moves to
                // end, so that interval is not recorded later.
                if (_usageSpool.IsSpoolHealthy())
                {
                    // Blocks until the send finishes, still holding the lock.
                    _usageSpool.SendRecordsAsync(new[] { new UsageRecord { license = License.Grants.RequireUsageTracker.Key,
                        hash = _systemStatus.SystemKey, tag = Environment.MachineName, start_time = _usageStart, end_time = end } }).Wait();
                }
                _usageStart = end;
            }
        }

        private void StopUsageTracker()
        {
            if (_usageSpool == null) return;
            // The timer is disposed first, so no tick follows, and the final RecordUsage covers
            // the time since the last one.
            _usageTimer.Dispose();
            RecordUsage();
            _usageSpool.Stop();
        }

        private void StartTimerTasks()
        {
            // Disposed with a wait handle in StopTimerTasks.
            _lastSourceTimeCheckTimer = new Timer(
                CheckLastTimeCallback,
                null,
                TimeSpan.FromMinutes(1),
                TimeSpan.FromMinutes(1));
        }

        private void StartGui()
        {
            // Needs both the grant and a web view configuration; otherwise WebViewHost stays null
            // and StopUi skips it.
            if (License.Grants.EnableGui == null
                || _config.WebViewServer == null) return;

            Trace.TraceInformation("Starting UI server");
            WebViewHost = new WebViewHost(_config.WebViewServer, this, _systemStatus);
            WebViewHost.Start();
        }

        private void StartModules()
        {
            // One counter for all modules, so generated ids keep counting across them.
            var index = 0;
            foreach (var moduleConfig in _config.Modules)
            {
                index = FixProcessingModuleIds(index, moduleConfig);

                // Each module is given this host, through which it can use TryFind and
                // TryGetSensor.
                Modules[moduleConfig.id] = new ProcessingModule(moduleConfig, this);
                Modules[moduleConfig.id].StartModule();

                // Removed again when Stop clears the list.
                _systemStatus.ProcessingModules.Add(Modules[moduleConfig.id].Status);
            }
        }

        private int FixProcessingModuleIds(int index, ConfProcessingModule moduleConfig)
        {
            // Rewrites the config's own id. With ids "a", null, "a", the second becomes InvalidId1
            // and the third InvalidId2; a generated id that is already taken is skipped as well.
            while (moduleConfig.id == null || Modules.ContainsKey(moduleConfig.id))
            {
                index++;
                moduleConfig.id = $"InvalidId{index}";
            }

            return index;
        }

        /// <summary>
        /// Each shared output driver is known by its id, so a Ref in an output or an input backup
        /// finds it through TryFind; it is started and stopped with the inputs.
        /// </summary>
        private void ReadOutputModules()
        {
            // A missing Outputs list counts as empty.
            foreach (var outputConfig in _config.Outputs ?? new List<ConfStreamOutputDriver>())
            {
                // Each output becomes its own DriverSetup that wraps just that one driver.
                var output = new DriverSetup(new InputBackupConfigurationV2 { Drivers = new List<ConfStreamOutputDriver> { outputConfig } }, null, this);
                _sources[outputConfig.id] = output;
                Bind(output);
            }
        }

        /// <summary>
        /// Every input of every module is one sensor; all are counted against the licence before
        /// any module starts.
        /// </summary>
        private void ReadSensorSetups()
        {
            foreach (var moduleConfig in _config.Modules)
            {
                foreach (var inputConfig in moduleConfig.Inputs)
                {
                    // Throws once the count exceeds the licence maximum. With a maximum of 4, the
                    // fifth input stops Start before any module exists.
                    Reset();
                }
            }
        }

        /// <summary>
        /// A second sensor with the same id replaces the first.
        /// </summary>
        internal void AddSensor(string id, WaveSourcePipeline sensor)
        {
            _sensors[id] = sensor;
        }

        /// <summary>
        /// The counters of all inputs, drivers and processing stages.
        /// </summary>
        public SourceRegistry Context()
        {
            return _registry;
        }

        /// <summary>
        /// Returns the same registry as Context; the minute check flushes it.
        /// </summary>
        private SourceRegistry CheckLastSourceTime()
        {
            return _registry;
        }

        private void ReadInputModules()
        {
            // One context, tied to this host, serves every input.
            var context = new ConfigSource();
            context.Initialize(this);

            foreach (var inputConfig in _config.Inputs)
            {
                // A missing id throws and ends Start; module ids, by contrast, are generated.
                if (inputConfig.id == null)
                {
                    throw new Exception("Input module must have id");
                }
                var inputModule = inputConfig.GetInput(context);

                _sources[inputConfig.id] = inputModule;

                Bind(inputModule);
            }
        }

        public void Reset()
        {
            // Interlocked keeps the count right if sensors are added from several threads.
            var count = Interlocked.Increment(ref _numberOfSensors);

            // No grant means no limit, and a count equal to the maximum is still allowed.
            if (License.Grants.RequireMaximumSensors != null &&
                count > License.Grants.RequireMaximumSensors.Count)
            {
                throw new Exception("License violation - more than " + License.Grants.RequireMaximumSensors.Count + " sensors detected");
            }
        }

        private void CheckLastTimeCallback(object state)
        {
            // Exceptions are discarded, because an unhandled exception in a Timer callback would
            // end the process.
            try
            {
                // Flush writes warnings and information to separate writers, and each non-empty
                // one is traced at its own level.
                var warningLogger = new System.IO.StringWriter();
                var infoLogger = new System.IO.StringWriter();
                CheckLastSourceTime().Flush(warningLogger, infoLogger);

                if (warningLogger.GetStringBuilder().Length != 0)
                {
                    Trace.TraceWarning(warningLogger.ToString());
                }
                if (infoLogger.GetStringBuilder().Length != 0)
                {
                    Trace.TraceInformation(infoLogger.ToString());
                }
            }
            catch
            {
            }
        }
    }
}
