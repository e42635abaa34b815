using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// A PHTRH NMEA configuration
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfPHTRHNmeaDriver : ConfMotionDriver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfPHTRHNmeaDriver"/> class.
        /// </summary>
        public ConfPHTRHNmeaDriver()
        {
        }

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionSentenceDriver("PHTRH", f => new SpectralSample
            {
                // Each value is followed by its sense: M bow up, T port up, U heave up.
                Pitch = MotionSentenceDriver.Number(f[0]) * (f[1] == "M" ? 1 : -1),
                Roll = MotionSentenceDriver.Number(f[2]) * (f[3] == "T" ? 1 : -1),
                Heave = MotionSentenceDriver.Number(f[4]) * (f[5] == "U" ? 1 : -1)
            });
        }
    }
}
