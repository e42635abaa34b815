using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// PASHR nmea message with ZHR
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfPANZHRPNmeaDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfPANZHRPNmeaDriver" /> class.
        /// </summary>
        public ConfPANZHRPNmeaDriver()
        {
        }
        #endregion

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionSentenceDriver("PASHR", f => new SpectralSample
            {
                // time, heading, T, roll, pitch, heave, ...
                Roll = MotionSentenceDriver.Number(f[3]),
                Pitch = MotionSentenceDriver.Number(f[4]),
                Heave = MotionSentenceDriver.Number(f[5])
            });
        }
    }
}
