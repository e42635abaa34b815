/*
 * Parses the command line, then installs or uninstalls the Windows service, runs it under the
 * service control manager, or runs it in-process in console mode with a splash screen and the web
 * GUI. In console mode a separate STA thread owns every form. The main thread starts the service,
 * picks the GUI address and closes the splash. The two threads hand off through a wait handle, the
 * shared uri_base variable and the splash form's message loop.
 */
using CommandLine;
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using App.Text;
using Hosting;

using Resources = Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources;

namespace RawWaveHost
{
    internal static class Program
    {
        private static ServiceOptions clOptions;

        #region Main entry point

        private static void Main(string[] args)
        {
            clOptions = new ServiceOptions();

            // If parsing fails, the fresh instance is kept: every switch is false, every path null
            // and SetupUiPort 0, since the attribute default applies only through the parser.
            Parser.Default.ParseArguments<ServiceOptions>(args)
                .WithParsed(
                    (options) =>
                    {
                        clOptions = options;
                    });
            #region Set the language used for the UI

            // Set before any form or resource string is loaded so they follow the chosen language;
            // an unknown tag makes CultureInfo throw.
            if (clOptions.Language != null)
            {
                Thread.CurrentThread.CurrentCulture =
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(clOptions.Language);
            }
            #endregion Set the language used for the UI

            // The service ID, when given, follows a separator, so each ID gives a distinct service
            // name.
            string ServiceName = Resources.ServiceNameBase()
                + ((clOptions.ServiceId != null) ? (StringTable.GetString12() + clOptions.ServiceId)
                        : StringTable.GetString11());


            // Install is checked first, so with both switches set only installation runs; either
            // way the process exits without running the service.
            if (clOptions.Install)
            {
                InstallService(clOptions, ServiceName, false);
                return;
            }
            if (clOptions.Uninstall)
            {
                InstallService(clOptions, ServiceName,  // Note this passes 'true' if we are removing the service
                    true);
                return;
            }

            
            TunnelOptions hostConfig = new TunnelOptions();
            hostConfig.SetConfigFilePath(clOptions.ConfigFilePath);
            hostConfig.SetPort(clOptions.SetupUiPort);

            ServiceBase[] servicesToRun = new ServiceBase[] 
            { 
                new RawWaveService(hostConfig) { ServiceName = ServiceName } 
            };

            // Cleared so that only the listeners added here, and later those of the splash and
            // trace windows, receive output.
            Trace.Listeners.Clear();
            if (clOptions.ConsoleMode)
            {
                StreamWriter logFileStream;
                if (clOptions.LogFile != null)
                {
                    // AutoFlush writes each message at once, so the log holds everything traced so
                    // far.
                    logFileStream = new StreamWriter(clOptions.LogFile) { AutoFlush = true };

                    Trace.Listeners.Add(new TextWriterTraceListener(logFileStream));
                }
                else
                {
                    logFileStream = null;
                }
                Trace.Listeners.Add(new ConsoleTraceListener(true) { TraceOutputOptions = TraceOptions.DateTime });
                RunInteractive(servicesToRun, clOptions);
                if (logFileStream != null)
                {
                    logFileStream.Close();
                }
            }
            else
            {
                Trace.Listeners.Add(new EventLogTraceListener(ServiceName));
                ServiceBase.Run(servicesToRun);
            }

            Trace.Listeners.Add(new ConsoleTraceListener(true) { TraceOutputOptions = TraceOptions.DateTime });
        }


        // This is done if you run the desktop exe with the '-c' option (to display/test log messages). 
        // It simulates starting as a service.
        private static void RunInteractive(ServiceBase[] servicesToRun, ServiceOptions clOptions)
        {
            EventWaitHandle _thread_started = new EventWaitHandle(false, EventResetMode.ManualReset);
            SplashForm splashForm = null;
            string uri_base = null;

            var ui_thread = new Thread(() =>
            {
                // The trace window must be created in the thread where it will be used and where it needs to receive window messages.
                TraceLogForm traceWindow = new TraceLogForm();
                // Reading Handle creates the window handle now, on this thread, before the trace
                // window is ever shown.
                _ = traceWindow.Handle;

                splashForm = new SplashForm();
                splashForm.HandleCreated += (s, e) => _thread_started.Set();

                // Runs until the main thread closes the splash; by then uri_base has been
                // assigned.
                Application.Run(splashForm);

                BrowserForm web_gui_form = new BrowserForm() { TraceWindow = traceWindow };
                web_gui_form.SetStartUrl(new Uri(uri_base));

                Application.Run(web_gui_form);
            });
            ui_thread.SetApartmentState(ApartmentState.STA);
            ui_thread.Start();


            // This also ensures that splashForm is assigned and has a handle for the later
            // BeginInvoke, and that its label listener is already catching startup traces.
            _thread_started.WaitOne(); // Block this thread until the GUI thread has started and created its splash screen.


            // Now run this service's system setup code.
            MethodInfo onStartMethod = typeof(ServiceBase).GetMethod(StringTable.GetString13(), BindingFlags.Instance 
                | BindingFlags.NonPublic);
            RawWaveService theService = null;
            foreach (ServiceBase service in servicesToRun)
            {
                // OnStart is protected, so it is called through reflection with an empty argument
                // array.
                onStartMethod.Invoke(service, new object[] { new string[] { } });
                if (service is RawWaveService)
                {
                    theService = (RawWaveService) service;
                }
            }


            // set up the URI to go to that displays the main page of the web GUI
            if (theService.host.GetSystemStatus().LocalWebViewServerUrl == null)
            {
                // No local web view URL was reported, so the address falls back to a fixed prefix
                // with the setup UI port appended as text.
                Trace.TraceInformation(StringTable.GetString14());
                uri_base = StringTable.GetString15() + clOptions.SetupUiPort.ToString();
            }
            else
            {
                Trace.TraceInformation(StringTable.GetString16());
                uri_base = theService.host.GetSystemStatus().LocalWebViewServerUrl;
            }

            // The splash belongs to the UI thread, so it is closed there; uri_base is already
            // written, and the UI thread reads it once its first message loop ends.
            splashForm.BeginInvoke(new MethodInvoker(() => splashForm.Close()));


            // Returns when the browser form's message loop ends; the services are stopped only
            // after that.
            ui_thread.Join();  // Wait until the GUI thread ends.

            MethodInfo onStopMethod = typeof(ServiceBase).GetMethod(StringTable.GetString17(), BindingFlags.Instance 
                | BindingFlags.NonPublic);
            foreach (ServiceBase service in servicesToRun)
            {
                onStopMethod.Invoke(service, new object[0]);
            }
        }
        #endregion Main
        #region Helper methods


        /// <summary>
        /// Install/Uninstall this exe as a windows service.
        /// </summary>
        /// <param name="clOptions"></param>
        /// <param name="serviceName"></param>
        /// <param name="doUninstall"></param>
        private static void InstallService(ServiceOptions clOptions, string serviceName, bool doUninstall)
        {
            TransactedInstaller transactedInstaller = new TransactedInstaller();
            WindowsServiceInstaller projInstaller = new WindowsServiceInstaller(clOptions,
                serviceName);

            transactedInstaller.Installers.Add(projInstaller);
            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            // With a configuration file, a service ID is required; without one an error goes to
            // standard error and nothing is installed or removed. The path, ID and port are
            // appended so the installed service starts with the same options.
            if (clOptions.ConfigFilePath != null)
            {
                if (clOptions.ServiceId == null)
                {
                    Console.Error.WriteLine(StringTable.GetString18());
                    return;
                }
                exePath = exePath + StringTable.GetString19() + clOptions.ConfigFilePath +
                    StringTable.GetString20() + clOptions.ServiceId +
                    StringTable.GetString21() + clOptions.SetupUiPort.ToString();
            }
            transactedInstaller.Context = new InstallContext(StringTable.GetString11(),
                new string[] { string.Format(StringTable.GetString22(), exePath) });
            if (doUninstall)
            {
                transactedInstaller.Uninstall(null);
            }
            else
            {
                transactedInstaller.Install(new System.Collections.Hashtable());
            }
        }
        #endregion
    }
}
