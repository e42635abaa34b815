/*
 * Holds a sensor count, which is 1 unless set otherwise.
 */
using System.Reflection;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class RequireMaximumSensors
{
    #region Public functions

    public RequireMaximumSensors()
    {
    }

    #endregion

    public int Count { get; set; } = 1;
}
