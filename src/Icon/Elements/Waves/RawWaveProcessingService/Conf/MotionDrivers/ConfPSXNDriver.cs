using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// PSXN driver
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfPSXNDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfPSXNDriver"/> class.
        /// </summary>
        public ConfPSXNDriver()
        {
        }
        #endregion

        public PSXNDriverConfiguration Configuration { get; set; } = new PSXNDriverConfiguration();

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionSentenceDriver("PSXN", f => new SpectralSample
            {
                // Columns count from the sentence name as column 0.
                Roll = MotionSentenceDriver.Number(f[Configuration.RollColumn - 1]),
                Pitch = MotionSentenceDriver.Number(f[Configuration.PitchColumn - 1]),
                Heave = MotionSentenceDriver.Number(f[Configuration.HeaveColumn - 1])
            });
        }
    }
}
