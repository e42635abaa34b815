/*
 * Serves the setup UI over Kestrel on the port from StartupManager's settings, using one URL form
 * on Windows and another elsewhere, and registers the StartupManager for controllers.
 * FileSystemController builds a folder-picker tree: starting from the requested directory, or a
 * fallback root, it walks up to the filesystem root and splices each finished node into its
 * parent's child list, so the response is expanded along that path only. SystemController reports
 * SystemStatus and accepts configuration and license text before reloading. The remaining classes
 * are JSON request and response shapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO.Compression;
using App.Strings;
using Hosting;
using Icon.Elements.Waves.RawWaveProcessingService.Properties;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace Icon.Elements.Waves.RawWaveProcessingService.SetupUi
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FileSystemController : Controller
    {
        [Route("api/treeNodes")]
        public async Task<GetTreeNodesResponse> GetTreeNodes(string parentNodePath)
        {
            DirectoryInfo directory;

            // Directory.Exists returns false for a null or missing path, so those requests fall
            // back to a default root.
            if (Directory.Exists(parentNodePath))
            {
                directory = new DirectoryInfo(parentNodePath);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {            
                // On Windows the fallback is the first logical drive.
                directory = new DirectoryInfo(Directory.GetLogicalDrives()[0]);
            }
            else
            {            
                directory = new DirectoryInfo(StringTable.GetString92());
            }

            TreeNode root = null;
            // Walks upward, passing the previous node as the child to splice in. For C:\a\b: first
            // b gets its children, then a gets its children with the entry named b replaced by
            // that node, then C:\ does the same with a. root ends as the drive node.
            while (directory != null)
            {
                root = GetNodeWithChildren(directory, root);
                directory = directory.Parent;
            }
            List<TreeNode> nodes;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On Windows every drive is listed, and the drive whose name equals root.label
                // (for example C:\ for DirectoryInfo("C:\")) is replaced by the expanded tree.
                nodes = Directory.GetLogicalDrives()
                    .Select(drv => new DirectoryInfo(drv))
                    .Select(drv => drv.Name == root.label ? root : GetNodeNoChildren(drv))
                    .ToList();
            }
            else
            {
                // Elsewhere the single walked-up root is the whole list.
                nodes = new List<TreeNode>{root};
            }

            return new GetTreeNodesResponse
            {
                nodes = nodes,
            };
        }

        private TreeNode GetNodeWithChildren(DirectoryInfo dir, TreeNode child)
        {
            TreeNode node = GetNodeNoChildren(dir);
            node.children = dir.EnumerateDirectories()
                .Select(c => (child != null && c.Name == child.label) ? child : GetNodeNoChildren(c)).ToList();
            return node;
        }

        private TreeNode GetNodeNoChildren(DirectoryInfo dir)
        {
            // If GetDirectories throws, for example because access is denied, the folder is
            // reported as a leaf.
            bool isLeaf = true;
            try
            {
                isLeaf = dir.GetDirectories().Length == 0;
            }
            catch
            {
            }

            // key and value both hold the full path, and children stays null so that only the
            // walked path is expanded.
            return new TreeNode
            {
                value = dir.FullName,
                children = null,
                isLeaf = isLeaf,
                key = dir.FullName,
                label = dir.Name,
            };
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class Server
    {
        private StartupManager service;
        private IWebHost host;

        public Server(StartupManager service)
        {
            this.service = service;
        }

        public void Start()
        {
            Trace.TraceInformation(StringTable.GetString31() + this.service.GetSettings().GetPort().ToString());

            try
            {
                // On Windows the URL uses the same prefix WebViewHost uses for its local URL.
                // Elsewhere it uses the prefix WebViewHost listens on.
                string url = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? (StringTable.GetString28() + this.service.GetSettings().GetPort().ToString()) :
                    (StringTable.GetString21() + this.service.GetSettings().GetPort().ToString());
                this.host = new WebHostBuilder()
                    .UseKestrel()
                    .ConfigureServices(services => {services.AddSingleton(this.service);}) .UseStartup<Startup>() .UseUrls(url) .Build();
                this.host.Start();
                Trace.TraceInformation(StringTable.GetString32() + this.service.GetSettings().GetPort().ToString());
            }
            catch (Exception e)
            {
                Trace.TraceError(StringTable.GetString33() + e.Message);
                this.host?.Dispose();
                // After a failure the host is null, so SetupUiUrl returns null.
                this.host = null;
            }
        }

        public void Stop()
        {
            if (this.host != null)
            {
                this.host.Dispose();
            }
        }

        public string SetupUiUrl 
        {
            get
            {
                if (this.host == null)
                {
                    return null;
                }
                // The Windows-style prefix is used on every platform here, whatever the host was
                // bound with.
                return StringTable.GetString28() + this.service.GetSettings().GetPort().ToString();
            }
        }

    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class Startup
    {
        public void ConfigureServices(IServiceCollection services)
        {
            // Unlike WebViewHost, this adds no Web API conventions, and member names are kept as
            // declared.
            services.AddMvc().AddJsonOptions(options => {options.SerializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();});
            services.Configure<GzipCompressionProviderOptions>(options => {options.Level = CompressionLevel.Optimal;});
            services.AddResponseCompression();
        }

        public void Configure(IApplicationBuilder app)
        {
            app.UseResponseCompression();
            app.UseFileServer(new FileServerOptions
            {
                RequestPath = new PathString(StringTable.GetString34()),
                FileProvider = new EmbeddedFileProvider(typeof(Server).Assembly, StringTable.GetString35())
            });
            // The root file server uses a different embedded resource set from the one WebViewHost
            // serves.
            app.UseFileServer(new FileServerOptions
            {
                FileProvider = new EmbeddedFileProvider(typeof(Server).Assembly, StringTable.GetString36())
            });
            // Unlike WebViewHost, the pipeline has no security-header middleware.
            app.Use(RequestLoggingMiddleware.InvokeAsync);
            app.UseMvc();
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetSystemStatusResponse
    {
        public SystemStatus SystemStatus { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PutSystemSetupRequest
    {
        public string LicenseXml { get; set; }
        public string ConfXml { get; set; }
    }

    // ReSharper disable once ClassNeverInstantiated.Global
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SystemController : Controller
    {
        private readonly StartupManager service;

        public SystemController(StartupManager service)
        {
            this.service = service;
        }

        [Route("api/SystemStatus")]
        public async Task<GetSystemStatusResponse> Get()
        {
            return new GetSystemStatusResponse
            {
                SystemStatus = this.service.GetSystemStatus()
            };   
        }

        [Route("api/SystemSetup")]
        public async Task Put([FromBody] PutSystemSetupRequest req)
        {
            // Each part is optional and is written only when present: configuration first, then
            // license.
            if (req.ConfXml != null)
            {
                this.service.WriteConfigText(req.ConfXml);
            }
            if (req.LicenseXml != null)
            {
                this.service.WriteLicenseText(req.LicenseXml);
            }
            // Reload runs even when neither part was sent.
            this.service.Reload();
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetTreeNodesResponse
    {
        public List<TreeNode> nodes { get; set; }
        /// <summary>
        /// GetTreeNodes never sets this, so it is serialized as null there.
        /// </summary>
        public SystemStatus status { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TreeNode
    {
        public string label { get; set; }
        public string value { get; set; }
        public string key { get; set; }
        public bool isLeaf { get; set; }
        public List<TreeNode> children { get; set; }
    }
}
