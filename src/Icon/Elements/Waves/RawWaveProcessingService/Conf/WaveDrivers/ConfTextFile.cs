/*
 * Text-file wave driver kind: not directional, and builds a TextFileWaveDriver from its
 * Configuration; the resolver is not used.
 */
using Hosting;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTextFile : ConfWaveDriver {
        public TextFileWaveDriverConfiguration Configuration { get; set; } = null!;

        public override IWaveDriver<SeaSurfaceElevationValue> GetDriver(IResolver ctx) => new TextFileWaveDriver(Configuration);

        public override bool IsDirectional() {
            return false;
        }
    }
}
