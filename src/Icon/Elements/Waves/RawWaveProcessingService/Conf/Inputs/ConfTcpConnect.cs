using App.Recording;
using App.Acquisition;
using Hosting;
using Icon.Elements.Common.Inputs.TcpConnect;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTcpConnect : ConfInput {
        public TcpConnectConfiguration Configuration { get; set; } = null!;
        /// <summary>
        /// Each call creates a new outgoing TCP connection source, passing the handler's registry
        /// and the context label.
        /// </summary>
        public override ITargetRegistry GetInput(ISource ctx) => new TcpConnectInput(Configuration, ctx.Handler.Context(), ctx.Label);
    }
}
