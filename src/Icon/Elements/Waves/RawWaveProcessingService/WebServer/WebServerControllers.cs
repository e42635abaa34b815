/*
 * Handles API calls for the web view server. SetupController reports whether the first module's
 * first driver is directional, returns the web view JSON configuration, and may offer a setup UI
 * URL. SetWebViewConf replaces the configuration file that Get reads, so a posted configuration
 * takes precedence over the built-in defaults on later calls. SourcesController lists a module's
 * source ids, taking a snapshot under a lock on the module's source collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using App.Strings;
using Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace Icon.Elements.Waves.RawWaveProcessingService.WebServer
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SetupController : Controller
    {
        private readonly ProcessingHost service;

        public SetupController(ProcessingHost service)
        {
            this.service = service;
        }

        [Route("api/setup")]
        public async Task<GetSetupResponse> Get()
        {
            // Modules must hold at least one entry, and that entry's Drivers at least one item;
            // otherwise First or the index throws.
            bool directional = this.service.Modules[this.service.Modules.Keys.First()].Config.Drivers[0].IsDirectional();
            // The file lives beside the assembly, not in the working directory, and SetWebViewConf
            // writes to the same path.
            string webviewConfJsonPath = Path.Combine(Path.GetDirectoryName(typeof(SetupController).Assembly.Location), StringTable.GetString98());
            string webviewConfJson;
            if (System.IO.File.Exists(webviewConfJsonPath))
            {
                webviewConfJson = System.IO.File.ReadAllText(webviewConfJsonPath);
            }
            else
            {
                if (directional)
                {
                    // Without the file, the built-in default is chosen by the directional flag.
                    webviewConfJson = StringTable.GetString99();
                }
                else
                {
                    webviewConfJson = StringTable.GetString100();
                }
            }

            string setupUiUrl = null;
            // A setup URL is offered only when the request lacks one specific header.
            if (this.Request.Headers.ContainsKey(StringTable.GetString101()) == false)
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // For windows, allow the setup ui to open on a connected PC, in which case the URL is
                    // determined by the local system.
                    if (IPAddress.IsLoopback(this.HttpContext.Connection.RemoteIpAddress))
                    {
                        // On Windows only loopback clients get a URL; remote clients get null.
                        setupUiUrl = this.service.GetSetup().SetupUiUrl;
                    }
                }
                else
                {
                    // For Linux, we only have one webview server so the local system is the client, 
                    // thus we want to trick the client into thinking the url is relative to the remote machine
                    var tempUrl = this.service.GetSetup().SetupUiUrl == null ? null : new Uri(this.service.GetSetup().SetupUiUrl);
                    if (tempUrl != null)
                    {
                        setupUiUrl = StringTable.GetString29() + this.Request.Host.Host + StringTable.GetString30() + tempUrl.Port.ToString();
                    }
                }
            }

            return new GetSetupResponse 
            {
                SetupUiUrl = setupUiUrl,
                WebviewConfJson = webviewConfJson,
                Directional = directional,
            };
        }

        [Route("api/setup/setWebViewConf")]
        [HttpPost]
        public async Task<HttpResponseMessage> SetWebViewConf()
        {
            string confPath = Path.Combine(Path.GetDirectoryName(typeof(SetupController).Assembly.Location), StringTable.GetString98());
            string contentText = await new StreamReader(this.Request.Body).ReadToEndAsync();
            // A body equal to one fixed string is rejected; any other body is written as is.
            if (contentText == StringTable.GetString102())
            {
                // WebViewHost registers Web API conventions, which turn this HttpResponseMessage
                // into the actual status and body.
                return new HttpResponseMessage(HttpStatusCode.BadRequest){Content = new StringContent(StringTable.GetString103())};
            }

            if (System.IO.File.Exists(confPath))
            {
                // The old file is deleted before the new text is written.
                System.IO.File.Delete(confPath);
            }
            System.IO.File.WriteAllText(confPath, contentText);
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }

    // ReSharper disable once ClassNeverInstantiated.Global
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SourcesController : Controller
    {
        private readonly ProcessingHost service;

        public SourcesController(ProcessingHost service)
        {
            this.service = service;
        }

        [Route("api/modules/{moduleId}/sources")]
        public async Task<GetSourcesResponse> Get(string moduleId)
        {
            GetSourcesResponse response;
            // An unknown module returns null, which MVC sends as an empty 204 response.
            if (!this.service.Modules.ContainsKey(moduleId)) return null;
            // Locking the collection object itself only excludes other code that locks that same
            // object. The list is copied inside the lock, so the response does not change
            // afterwards.
            lock (this.service.Modules[moduleId].GetSources())
            {
                response = new GetSourcesResponse
                {
                    sources = this.service.Modules[moduleId].GetSources().Select(kvp => new SourceReference 
                        {
                            id = kvp.Key
                        }).ToList()
                };
            }
            return response;
        }
    }
}
