/*
 * Base of the wave driver kinds in ConfProcessingModule.Drivers: GetDriver builds a driver of sea
 * surface elevation values, and IsDirectional tells whether the kind is directional.
 */
using Hosting;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfWaveDriver {
        public abstract IWaveDriver<SeaSurfaceElevationValue> GetDriver(IResolver ctx);
        public abstract bool IsDirectional();
    }
}
