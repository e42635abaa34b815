using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// NMEA PRDID driver
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfPRDIDNmeaDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfPRDIDNmeaDriver"/> class.
        /// </summary>
        public ConfPRDIDNmeaDriver()
        {
        }
        #endregion

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionSentenceDriver("PRDID", f => new SpectralSample
            {
                // pitch, roll, heading; no heave.
                Pitch = MotionSentenceDriver.Number(f[0]),
                Roll = MotionSentenceDriver.Number(f[1])
            });
        }
    }
}
