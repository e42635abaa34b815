/*
 * Member-less type held as one of the LicenseGrants properties, like the Enable types.
 */
using System.Reflection;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class RequireUnlicensedNotice
{
    #region Public functions

    public RequireUnlicensedNotice()
    {
    }

    #endregion
}
