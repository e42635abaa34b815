using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// PSIMSNS driver
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfPSIMSNSNmeaDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfPSIMSNSNmeaDriver"/> class.
        /// </summary>
        public ConfPSIMSNSNmeaDriver()
        {
        }
        #endregion

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionSentenceDriver("PSIMSNS", f => new SpectralSample
            {
                // time, unused, transceiver, transducer, roll, pitch, heave, heading
                Roll = MotionSentenceDriver.Number(f[4]),
                Pitch = MotionSentenceDriver.Number(f[5]),
                Heave = MotionSentenceDriver.Number(f[6])
            });
        }
    }
}
