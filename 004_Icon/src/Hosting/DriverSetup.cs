using global::Icon.Elements.Common.InputBackup;
using global::Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
namespace Hosting;
/// <summary>
/// Holds the backup configuration together with a header byte array.
/// </summary>
public class DriverSetup
{
    private global::Icon.Elements.Common.InputBackup.InputBackupConfigurationV2 configuration;
    private byte[] header;
}
