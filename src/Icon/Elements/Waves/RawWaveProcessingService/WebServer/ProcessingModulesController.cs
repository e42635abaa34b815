/*
 * Lists the processing modules and declares the response classes that the web controllers return
 * as JSON. Get reads the host's Modules dictionary and keeps only each key, wrapped in a
 * ProcessingModuleReference, so it drops the module values. The other classes are plain property
 * holders that the MVC serializer writes out. DataController fills GetRangeDataResponse and
 * GetLatestDataResponse from what a sensor returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Hosting;
using Icon.Elements.Common;
using Microsoft.AspNetCore.Mvc;

namespace Icon.Elements.Waves.RawWaveProcessingService.WebServer
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProcessingModulesController : Controller
    {
        private readonly ProcessingHost service;

        public ProcessingModulesController(ProcessingHost service)
        {
            this.service = service;
        }

        /// <summary>
        /// Each key becomes one reference, so an empty Modules dictionary gives an empty list
        /// rather than null.
        /// </summary>
        [Route("api/modules")]
        public async Task<GetModulesResponse> Get()
        {
            // Only module ids are listed, in the dictionary's enumeration order.
            return new GetModulesResponse()
            {
                modules = service.Modules.Select(
                    kvp =>
                        new ProcessingModuleReference()
                        {
                            id = kvp.Key
                        }).ToList()
            };
        }
    }

    /// <summary>
    /// These DTOs keep their lower-case property names and are excluded from renaming, because the
    /// property names are the JSON field names the viewer reads.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetSourcesResponse
    {
        public List<SourceReference> sources { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SourceReference
    {
        public string id { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetRangeDataResponse
    {
        /// <summary>
        /// Holds the LinkedList that the sensor's GetSince or GetAll returned.
        /// </summary>
        public LinkedList<Point<StandardWaveParameters>> points { get; set; }
        public Point<StandardWaveParameters> currentPoint { get; set; }
        public SourceStatus status { get; set; }
        /// <summary>
        /// Set from the host's GetTrialWarning on both range routes.
        /// </summary>
        public string trialWarning { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetLatestDataResponse
    {
        /// <summary>
        /// DataController fills point and status from Item1 and Item2 of the sensor's Latest tuple.
        /// </summary>
        public Point<StandardWaveParameters> point { get; set; }
        public SourceStatus status { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetModulesResponse
    {
        public List<ProcessingModuleReference> modules { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProcessingModuleReference
    {
        public string id { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetSetupResponse
    {
        public string SetupUiUrl { get; set; }
        public string WebviewConfJson { get; set; }
        public bool Directional { get; set; }
    }
}
