using App.Recording;
using System.Threading.Tasks;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves.Licensing;

namespace Hosting
{
    /// <summary>
    /// License handler
    /// </summary>
    public interface ILicenseHandler
    {
        /// <summary>
        /// Binding takes an input source, which TryFind can later look up by name.
        /// </summary>
        void Bind(ITargetRegistry source);

        IconLicense<LicenseRequest, LicenseGrants> License { get; }

        /// <summary>
        /// Returns false when no source matches the name; source is then unusable.
        /// </summary>
        bool TryFind(string name, out ITargetRegistry source);

        void Dispatch(Task task);

        object Tag { get; }

        void Reset();

        /// <summary>
        /// The registry that the inputs of this handler report their sources to.
        /// </summary>
        SourceRegistry Context();
    }
}
