using System.Reflection;
using System;
using System.Globalization;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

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

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionFrameDriver("TSS1", @":[0-9A-Fa-f]{6} [ -]\d{4}\w[ -]\d{4} [ -]\d{4}", d => new SpectralSample
            {
                // Signed heave in centimetres, roll and pitch in 0.01 degree steps.
                Heave = double.Parse(d.Substring(8, 5).Replace(" ", ""), CultureInfo.InvariantCulture) / 100,
                Roll = double.Parse(d.Substring(14, 5).Replace(" ", ""), CultureInfo.InvariantCulture) / 100,
                Pitch = double.Parse(d.Substring(20, 5).Replace(" ", ""), CultureInfo.InvariantCulture) / 100
            });
        }
    }
}
