/*
 * Holds a run-time limit in minutes as a double, zero until set.
 */
using System.Reflection;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class RequireMaximumRunTime
{
    #region Public functions

    public RequireMaximumRunTime()
    {
    }

    #endregion

    public double MaximumRunTime_Minutes { get; set; }
}
