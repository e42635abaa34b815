using App.Recording;
using App.Acquisition;
using Hosting;
using Icon.Elements.Common.Inputs.SerialPort;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfSerialDotNet : ConfInput {
        public SerialPortConfiguration Configuration { get; set; } = null!;
        /// <summary>
        /// Each call creates a new serial source, passing the handler's registry and the context
        /// label.
        /// </summary>
        public override ITargetRegistry GetInput(ISource ctx) => new SerialInput(Configuration, ctx.Handler.Context(), ctx.Label);
    }
}
