/*
 * Holds an offset as three settable floats and returns a new Vector3 of their current values on
 * each read.
 */
namespace Icon.Elements.Waves.WaveMotionCorrectionService.Conf;

using System.Numerics;
using System.Reflection;

[Obfuscation (ApplyToMembers = true, Exclude = true)]
public class Offset
{
    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }

    public Vector3 AsVector3 => new(X,Y,Z);
}
