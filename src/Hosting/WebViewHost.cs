/*
 * Hosts the web view HTTP server on the configured port with Kestrel, hands the ProcessingHost to
 * controllers through dependency injection, and, when the configuration has a tunnel section,
 * starts a tunnel to the same port. Start builds and starts the host, marks it started and
 * publishes the LAN and local URLs to SystemStatus. If that fails, it disposes the host, leaves it
 * null and returns before any tunnel is created. Stop clears the published URLs, stops the tunnel
 * and disposes the host. The nested Startup configures MVC, gzip compression, two embedded-file
 * servers, and logging and security-header middleware.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Reflection;
using System.Diagnostics;
using System.IO.Compression;
using App.Strings;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace Hosting
{
    internal class WebViewHost
    {
        private ConfWebViewServer conf;
        private ProcessingHost processingHost;
        private SystemStatus status;
        private IWebHost host;
        /// <summary>
        /// GetLanUrl returns null while this is false.
        /// </summary>
        private bool started = false;
        private NgrokTunnelRunner tunnel;

        public WebViewHost(ConfWebViewServer conf, ProcessingHost processingHost, SystemStatus status)
        {
            this.conf = conf;
            this.processingHost = processingHost;
            this.status = status;
        }

        public void Start()
        {
            Trace.TraceInformation(StringTable.GetString20() + this.conf.Port.ToString());

            try
            {
                this.StartHost(new string[] { StringTable.GetString21() + this.conf.Port.ToString() });
                // This must be set before the GetLanUrl calls that follow, or they would return
                // null.
                started = true;
                Trace.TraceInformation(StringTable.GetString22() + this.GetLanUrl() + StringTable.GetString23());
                this.status.LanWebViewServerUrl = GetLanUrl();
                this.status.LocalWebViewServerUrl = GetLocalUrl();
            }
            catch (Exception e)
            {
                Trace.TraceError(StringTable.GetString24() + e.Message);
                this.host?.Dispose();
                // With host null, both URL getters return null, and the early return means no
                // tunnel is started.
                this.host = null;
                return;
            }

            if (this.conf.NgrokTunnel != null)
            {
                // The tunnel gets the same port as the server, so the public URL it reports leads
                // to this host.
                this.tunnel = new NgrokTunnelRunner(this.conf.Port, this.status, this.conf.NgrokTunnel.AuthToken);
                Trace.TraceInformation(StringTable.GetString25());
                this.tunnel.Start();
            }
        }

        private void StartHost(params string[] urls)
        {
            // The services lambda registers the ProcessingHost instance that controllers such as
            // SetupController receive through their constructors.
            this.host = new WebHostBuilder() .UseKestrel() .ConfigureServices(services => ConfigureHostServices(services)) .UseStartup<Startup>() .UseUrls(urls) .Build();

            // Errors such as a port that is already in use surface here and reach the catch in
            // Start.
            this.host.Start();
        }

        public void Stop()
        {
            // The URLs are cleared first so the status stops advertising the server before it
            // shuts down.
            this.status.LocalWebViewServerUrl = null;
            this.status.LanWebViewServerUrl = null;

            if (this.tunnel != null)
            {
                Trace.TraceInformation(StringTable.GetString26());
                this.tunnel.Stop();
                Trace.TraceInformation(StringTable.GetString27());
            }

            if (this.host != null)
            {
                this.host.Dispose();
            }
        }

        public string GetLocalUrl()
        {
            if (this.host == null)
            {
                return null;
            }
            return StringTable.GetString28() + this.conf.Port.ToString();
        }

        public string GetLanUrl()
        {
            if (this.host == null || this.started == false)
            {
                return null;
            }

            try
            {
                IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211|| i.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    .Where(i => i.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                    .Select(i => i.Address)
                    .Where(i => i.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    .Where(i => i.ToString() != StringTable.GetString97()).FirstOrDefault();

                if (address == null)
                {
                    return null;
                }
                return StringTable.GetString29() + address.ToString() + StringTable.GetString30() + this.conf.Port.ToString();
            }
            catch
            {
                // Any failure while enumerating the interfaces yields null instead of breaking
                // Start.
                return null;
            }
        }

        private void ConfigureHostServices(IServiceCollection services)
        {
            services.AddSingleton(this.processingHost);
        }

        // ReSharper disable once ClassNeverInstantiated.Local
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        private class Startup
        {
// This method gets called by the runtime. Use this method to add services to the container.
// For more information on how to configure your application, visit https://go.microsoft.com/fwlink/?LinkID=398940
            public void ConfigureServices(IServiceCollection services)
            {
                // DefaultContractResolver keeps JSON property names exactly as the C# members are
                // named. AddWebApiConventions lets actions that return HttpResponseMessage produce
                // real status codes.
                services.AddMvc().AddWebApiConventions().AddJsonOptions(options => {options.SerializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();});
                services.Configure<GzipCompressionProviderOptions>(options => {options.Level = CompressionLevel.Optimal;});
                services.AddResponseCompression();
            }

            // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
            public void Configure(IApplicationBuilder app)
            {
                // Compression is registered first so it wraps responses from every later
                // middleware.
                app.UseResponseCompression();
                // The two file servers serve embedded resources and end the request when a file
                // matches. Only requests that find no file reach the logging, header and MVC
                // middleware.
                app.UseFileServer(new FileServerOptions
                {
                    RequestPath = new PathString(StringTable.GetString34()),
                    FileProvider = new EmbeddedFileProvider(typeof(WebViewHost).Assembly, StringTable.GetString35())
                });
                app.UseFileServer(new FileServerOptions
                {
                    FileProvider = new EmbeddedFileProvider(typeof(WebViewHost).Assembly, StringTable.GetString96())
                });
                app.Use(RequestLoggingMiddleware.InvokeAsync);
                app.Use(SecurityHeadersMiddleware.InvokeAsync);
                // MVC comes last and handles the API routes that the file servers did not serve.
                app.UseMvc();
            }
        }
    }
}
