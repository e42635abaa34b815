/*
 * Describes a source by a text label and an ILicenseHandler reached through Handler.
 */
namespace Hosting
{
    /// <summary>
    /// Source
    /// </summary>
    public interface ISource
    {
        string Label { get; }

        ILicenseHandler Handler { get; }
    }
}
