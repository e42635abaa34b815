using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// PCC Driver
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfPSMCCDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfPSMCCDriver"/> class.
        /// </summary>
        public ConfPSMCCDriver()
        {
        }
        #endregion

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionSentenceDriver("PSMCC", f => new SpectralSample
            {
                // roll, pitch, heave
                Roll = MotionSentenceDriver.Number(f[0]),
                Pitch = MotionSentenceDriver.Number(f[1]),
                Heave = MotionSentenceDriver.Number(f[2])
            });
        }
    }
}
