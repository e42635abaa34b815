/*
 * Each GetDriver call builds a new DatawellWaveDriver from OutputDir alone and ignores the
 * resolver. Its code is the same as the DatawellHva entry's.
 */
using Hosting;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    /// <summary>
    /// Always reports directional and keeps its own OutputDir.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfDatawellHxv : ConfWaveDriver {
        public string OutputDir { get; set; } = null!;

        public override IWaveDriver<SeaSurfaceElevationValue> GetDriver(IResolver ctx) => new DatawellWaveDriver(OutputDir);

        public override bool IsDirectional() {
            return true;
        }
    }
}
