/*
 * Holds an expiry date as a string, which stays null until set.
 */
using System.Reflection;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class RequireExpiryDate
{
    #region Public functions

    public RequireExpiryDate()
    {
    }

    #endregion

    public string ExpiryDate { get; set; }
}
