using App.Recording;
using App.Acquisition;
using Hosting;
using Icon.Elements.Common.Inputs.TcpListen;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTcp : ConfInput {
        public TcpListenConfiguration Configuration { get; set; } = null!;
        /// <summary>
        /// Each call creates a new TCP listening source, passing the handler's registry and the
        /// context label.
        /// </summary>
        public override ITargetRegistry GetInput(ISource ctx) => new TcpListenSource(Configuration, ctx.Handler.Context(), ctx.Label);
    }
}
