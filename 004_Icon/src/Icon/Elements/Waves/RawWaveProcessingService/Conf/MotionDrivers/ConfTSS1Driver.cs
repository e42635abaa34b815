using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers
{
    /// <summary>
    /// TSS1 configuration
    /// </summary>
    /// <seealso cref="Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers.ConfMotionDriver" />
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ConfTSS1Driver : ConfMotionDriver
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfTSS1Driver"/> class.
        /// </summary>
        public ConfTSS1Driver()
        {
        }
        #endregion
    }
}
