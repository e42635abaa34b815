/*
 * Simulated wave radar input with no settings of its own; each GetInput call creates a new
 * simulated source from the handler's context and the label.
 */
using App.Acquisition;
using App.Recording;
using Hosting;
using Icon.Elements.Common.Inputs.File;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks.Dataflow;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.Sim {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfSimWaveRadarRex : ConfInput {
        public override ITargetRegistry GetInput(ISource ctx) => new SimWaveRadarRexSource(ctx.Handler.Context(), ctx.Label);
    }
}
