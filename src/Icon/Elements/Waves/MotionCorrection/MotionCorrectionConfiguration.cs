/*
 * Holds the settings read by WaveMotionCorrector: sensor and keel offsets in metres, a yaw offset
 * in degrees, and sign flips for heave, pitch, roll and the compensation formula.
 */
using Conf = Icon.Elements.Waves.WaveMotionCorrectionService.Conf;
using System.Reflection;
using Icon.Elements.Waves.WaveMotionCorrectionService;

namespace Icon.Elements.Waves.MotionCorrection;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class MotionCorrectionConfiguration
{
    public Conf.Offset MotionSensorPosition_m { get; set; }

    public Conf.Offset WaveSensorPosition_m { get; set; }
    
    public double MotionSensorYawOffset_deg { get; set; }
    
    /// <summary>
    /// When null, no draught estimate is recorded or attached.
    /// </summary>
    public Conf.Offset DraughtKeelPosition_m { get; set; }
    
    public bool InvertCompensation { get; set; }
    
    public bool InvertHeave { get; set; }
    
    public bool InvertPitch { get; set; }
    
    public bool InvertRoll { get; set; }
}
