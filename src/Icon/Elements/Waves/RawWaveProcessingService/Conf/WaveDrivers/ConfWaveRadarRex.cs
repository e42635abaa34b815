/*
 * Wave radar driver kind: not directional, and builds a WaveRadarRexDriver from its Configuration
 * without using the resolver.
 */
using Hosting;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfWaveRadarRex : ConfWaveDriver {
        public WaveRadarRexDriverConfiguration Configuration { get; set; } = null!;

        public override IWaveDriver<SeaSurfaceElevationValue> GetDriver(IResolver ctx) => new WaveRadarRexDriver(Configuration);

        public override bool IsDirectional() {
            return false;
        }
    }
}
