using System.CodeDom.Compiler;
using System.Configuration.Install;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using App.Text;

using Resources = Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources;

namespace RawWaveHost
{
    /// <summary>
    /// Installs the program as a Windows service.
    /// </summary>
    public class WindowsServiceInstaller : Installer
    {
        #region Constructor(s)

        public WindowsServiceInstaller(ServiceOptions clOptions, string coreServiceName)
        {
            var processInstaller = new ServiceProcessInstaller();
            var serviceInstaller = new ServiceInstaller();

            //set the privileges: run the service as the system account
            processInstaller.Account = ServiceAccount.LocalSystem;
            // LocalSystem needs no credentials, so user name and password are cleared.
            processInstaller.Username = null;
            processInstaller.Password = null;

            //set the information about the service during installation
            serviceInstaller.DisplayName = Resources.ServiceShownName();
            // With an ID, the display name gets it as a suffix so several installed instances can
            // be told apart.
            if (clOptions.ServiceId != null)
            {
                serviceInstaller.DisplayName = serviceInstaller.DisplayName + StringTable.GetString27() + clOptions.ServiceId;
            }

            serviceInstaller.StartType = ServiceStartMode.Automatic; 
            // Must match the name Program gives RawWaveService, or the service manager cannot
            // start it.
            serviceInstaller.ServiceName = coreServiceName;

            //connect up the installers
            Installers.Add(processInstaller);
            Installers.Add(serviceInstaller);
        }

        #endregion Constructor(s)

    }
}
