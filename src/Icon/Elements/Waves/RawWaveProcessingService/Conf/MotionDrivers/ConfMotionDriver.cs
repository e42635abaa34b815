using System.Reflection;
using App.Recording;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers {
    /// <summary>
    /// Base for entries in ConfMotionCompensation.Driver; each kind makes its own decoder.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfMotionDriver {
        /// <summary>
        /// A new decoder of this kind's motion records into motion samples.
        /// </summary>
        public abstract StatusInput<SpectralSample> GetDriver();
    }
}
