using System.Reflection;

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
    }
}
