using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// The EM Attitude driver
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ConfEMAttitudeDriver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfEMAttitudeDriver" /> class.
        /// </summary>
        public ConfEMAttitudeDriver()
        {
        }
        #endregion
    }
}
