using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Reflection;
using System.Diagnostics;
using App.Text;
using Hosting;

namespace RawWaveHost
{
    internal class RawWaveService : ServiceBase
    {
        #region Fields
        internal StartupManager host;

        private IContainer components = null;

        #endregion Fields

        #region Constructor(s)

        /// <summary>
        /// The host is created before any start request, so OnStart and console mode both
        /// use the same instance.
        /// </summary>
        public RawWaveService(TunnelOptions configuration)
        {
            host = new StartupManager(configuration);

            // A call required by the Visual Studio Windows Service Designer
            InitializeComponent();
        }

        #endregion Constructor(s)

        #region Protected methods

        [Obfuscation(Exclude = true)]               // So that the function is not renamed, because it is being called from the OS.
        protected override void OnStart(string[] args)
        {
            // Called by the service manager, and in console mode by reflection from
            // Program.RunInteractive.
            host.Start();

            Trace.TraceInformation(StringTable.GetString23());
        }

        [Obfuscation(Exclude = true)]               // So that the function is not renamed, because it is being called from the OS.
        protected override void OnStop()
        {
            Trace.TraceInformation(StringTable.GetString24());
            // Start and end of the stop are each traced, so a stop that hangs shows in the log.
            host.Stop();
            Trace.TraceInformation(StringTable.GetString25());
        }

        #endregion protected

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; 
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = StringTable.GetString26();
        }

        #endregion Component Designer generated code
    }
}
