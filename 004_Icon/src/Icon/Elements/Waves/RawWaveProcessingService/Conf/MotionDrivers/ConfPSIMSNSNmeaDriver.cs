using System.Reflection;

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
    }
}
