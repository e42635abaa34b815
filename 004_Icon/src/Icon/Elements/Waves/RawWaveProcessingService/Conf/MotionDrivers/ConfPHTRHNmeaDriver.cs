using System.Reflection;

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
    }
}
