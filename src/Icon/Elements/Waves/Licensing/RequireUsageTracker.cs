/*
 * Holds a key string, null until set, and a buffer duration in days that defaults to 60.
 */
using System.Reflection;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class RequireUsageTracker
{
    #region Public functions

    public RequireUsageTracker()
    {
    }

    #endregion

    public string Key { get; set; }

    public double MaxBufferDuration_Days { get; set; } = 60;
}
