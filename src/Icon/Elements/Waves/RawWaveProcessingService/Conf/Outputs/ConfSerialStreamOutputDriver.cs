/*
 * Serial output driver settings, the same SerialPortConfiguration type the serial input kind
 * reads.
 */
using Icon.Elements.Common.Inputs.SerialPort;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfSerialStreamOutputDriver : ConfStreamOutputDriver {
        public SerialPortConfiguration Configuration { get; set; } = null!;
    }
}
