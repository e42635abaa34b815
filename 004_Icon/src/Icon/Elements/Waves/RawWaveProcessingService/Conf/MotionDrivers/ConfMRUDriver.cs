using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// MRU configuration
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfMRUDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfMRUDriver" /> class.
        /// </summary>
        public ConfMRUDriver()
        {
        }
        #endregion
    }
}
