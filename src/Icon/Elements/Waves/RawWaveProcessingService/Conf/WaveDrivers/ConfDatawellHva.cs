/*
 * Datawell HVA wave driver kind: directional, and builds a DatawellWaveDriver from OutputDir
 * without using the resolver.
 */
using Hosting;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfDatawellHva : ConfWaveDriver {
        public string OutputDir { get; set; } = null!;

        public override IWaveDriver<SeaSurfaceElevationValue> GetDriver(IResolver ctx) => new DatawellWaveDriver(OutputDir);

        public override bool IsDirectional() {
            return true;
        }
    }
}
