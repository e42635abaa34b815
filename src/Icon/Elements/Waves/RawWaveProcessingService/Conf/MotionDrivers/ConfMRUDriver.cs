using System.Reflection;
using System;
using System.Globalization;
using App.Recording;
using Icon.Elements.Waves.MotionDrivers;
using Pipeline;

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

        public override StatusInput<SpectralSample> GetDriver()
        {
            return new MotionFrameDriver("MRU", @"[qQ]\x11[\x00-\xFF]{18}", d => new SpectralSample
            {
                // Header, length and token, then roll, pitch, yaw (radians) and heave (metres) as
                // big-endian floats, then a checksum byte.
                Roll = MotionFrameDriver.Single(d, 3) * 180 / Math.PI,
                Pitch = MotionFrameDriver.Single(d, 7) * 180 / Math.PI,
                Heave = MotionFrameDriver.Single(d, 15)
            });
        }
    }
}
