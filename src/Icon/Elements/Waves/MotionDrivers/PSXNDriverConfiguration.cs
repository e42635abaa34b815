/*
 * Holds three settable column numbers for roll, pitch and heave, which default to 3, 4 and 5.
 */
using System.Reflection;

namespace Icon.Elements.Waves.MotionDrivers;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class PSXNDriverConfiguration
{
        public int RollColumn { get; set; } = 3;
        
        public int PitchColumn { get; set; } = 4;
        
        public int HeaveColumn { get; set; } = 5;
}
