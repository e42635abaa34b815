using System.Reflection;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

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

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionFrameDriver("EM Attitude", @"[\x00\x90-\xAF]\x90[\x00-\xFF]{8}", d => new SpectralSample
            {
                // Roll, pitch and heave follow the two header bytes as little-endian 16-bit
                // values in 0.01 degree and centimetre steps.
                Roll = MotionFrameDriver.Int16(d, 2, 0.01),
                Pitch = MotionFrameDriver.Int16(d, 4, 0.01),
                Heave = MotionFrameDriver.Int16(d, 6, 0.01)
            });
        }
    }
}
