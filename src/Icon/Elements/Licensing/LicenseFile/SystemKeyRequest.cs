using System.Reflection;

namespace Icon.Elements.Licensing.LicenseFile;
/// <summary>
/// System Key Request represents a request for a license file based on
/// predefined system variables. This will generate a license file that is
/// mapped to the version of the application and the computer it was generated on.
/// If the computer is changed, a new license file should be generated. 
/// </summary>
[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class SystemKeyRequest : Request
{
    /// <summary>
    /// System Key
    /// </summary>
    public string SystemKey { get; set; }

    /// <summary>
    /// Hardware Token Id - added to avoid errors on deserialization of the 
    /// request file.
    /// </summary>
    public string HardwareTokenId { get; set; }
}
