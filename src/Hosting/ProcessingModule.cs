using System.Collections.Generic;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
namespace Hosting
{
    /// <summary>
    /// One configured processing module: a WaveSourcePipeline for each of its inputs, keyed by the
    /// input id. The module is the source that its inputs, drivers and outputs see.
    /// </summary>
    public class ProcessingModule : ISource
    {
        public readonly ConfProcessingModule Config;
        private readonly ProcessingHost host;
        private readonly Dictionary<string, WaveSourcePipeline> sources = new Dictionary<string, WaveSourcePipeline>();

        public ProcessingModuleStatus Status { get; private set; }

        public string Label { get { return this.Config.id; } }

        public ILicenseHandler Handler { get { return this.host; } }

        public ProcessingModule(ConfProcessingModule config, ProcessingHost host)
        {
            this.Config = config;
            this.host = host;
            this.Status = new ProcessingModuleStatus { ModuleId = config.id, Sources = new List<SourceStatus>() };
        }

        /// <summary>
        /// Callers lock the returned dictionary while they read it.
        /// </summary>
        public Dictionary<string, WaveSourcePipeline> GetSources()
        {
            return this.sources;
        }

        /// <summary>
        /// Each input is bound to the host, which starts it with the others; its pipeline is
        /// reachable as "moduleId/inputId".
        /// </summary>
        public void StartModule()
        {
            foreach (var inputConfig in this.Config.Inputs)
            {
                var input = inputConfig.GetInput(this);
                this.host.Bind(input);
                var pipeline = new WaveSourcePipeline(this.Config, this, inputConfig.id);
                pipeline.Start(input);
                lock (this.sources)
                {
                    this.sources[inputConfig.id] = pipeline;
                }
                this.Status.Sources.Add(pipeline.Status);
                this.host.AddSensor(this.Config.id + '/' + inputConfig.id, pipeline);
            }
        }
    }
}
