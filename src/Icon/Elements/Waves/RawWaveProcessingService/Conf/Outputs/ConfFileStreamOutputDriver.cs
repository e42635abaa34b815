/*
 * File output driver settings, as the InputBackupConfiguration type that ConfXmlOutput fills for
 * its default driver.
 */
using Icon.Elements.Common.InputBackup;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfFileStreamOutputDriver : ConfStreamOutputDriver {
        public InputBackupConfiguration Configuration { get; set; } = null!;
    }
}
