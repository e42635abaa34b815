using App.Recording;
using App.Acquisition;
using Hosting;
using Icon.Elements.Common.Inputs.Udp;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfUdp : ConfInput {
        public UdpConfiguration Configuration { get; set; } = null!;
        /// <summary>
        /// Each call creates a new UDP source, passing the handler's registry and the context label.
        /// </summary>
        public override ITargetRegistry GetInput(ISource ctx) => new UdpSource(Configuration, ctx.Handler.Context(), ctx.Label);
    }
}
