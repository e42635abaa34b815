/*
 * Derives from LicenseFile.SystemKeyRequest and adds nothing but a public parameterless
 * constructor.
 */
using System.Reflection;
using LicenseFile = Icon.Elements.Licensing.LicenseFile;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class LicenseRequest : LicenseFile.SystemKeyRequest
{
    #region Public functions

    public LicenseRequest()
    {
    }

    #endregion
}
