using System.Reflection;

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
    }
}
