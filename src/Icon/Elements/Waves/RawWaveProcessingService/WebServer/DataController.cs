/*
 * Serves one sensor's wave data over HTTP. Each action joins the module and source route values
 * into one key, asks the injected ProcessingHost for the matching sensor, and copies what the
 * sensor returns into a response object. GetLatest returns a single point with its status. The two
 * range actions also return the current point and the host's trial warning text.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Hosting;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Microsoft.AspNetCore.Mvc;

namespace Icon.Elements.Waves.RawWaveProcessingService.WebServer
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DataController : Controller
    {
        /// <summary>
        /// Passed in through the constructor, so the framework's dependency injection supplies it
        /// when it creates the controller.
        /// </summary>
        private readonly ProcessingHost service;

        public DataController(ProcessingHost service)
        {
            this.service = service;
        }

        /// <summary>
        /// Sensors are keyed as "moduleId/sourceId". An unknown key returns null instead of
        /// throwing.
        /// </summary>
        [Route("api/modules/{moduleId}/sources/{sourceId}/data/latest")]
        public async Task<GetLatestDataResponse> GetLatest(string moduleId, string sourceId)
        {
            // Key example: moduleId "m1" and sourceId "s2" give the lookup key "m1/s2".
            if (service.TryGetSensor(moduleId + '/' + sourceId, out var source))
            {
                // Latest is a tuple: Item1 is the point and Item2 is the status, and both are
                // copied into named fields.
                var latest = source.Latest;
                return new GetLatestDataResponse()
                {
                    point = latest.Item1,
                    status = latest.Item2
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Two actions share the name GetRange, and only the route and the timeStamp parameter tell
        /// them apart.
        /// </summary>
        [Route("api/modules/{moduleId}/sources/{sourceId}/data/since/{timeStamp}")]
        public async Task<GetRangeDataResponse> GetRange(string moduleId, string sourceId, DateTimeOffset timeStamp)
        {
            if (service.TryGetSensor(moduleId + '/' + sourceId, out var source))
            {
                // At most 500 points are returned per call. A client pages forward by asking again
                // from the last timestamp.
                var (points, currentpoint, status) = source.GetSince(timeStamp, 500);
                // The trial warning is read from the host on each range call, while GetLatest
                // leaves it out.
                return new GetRangeDataResponse()
                {
                    points = points,
                    currentPoint = currentpoint,
                    status = status,
                    trialWarning = service.GetTrialWarning(),
                };
            }
            else
            {
                return null;
            }
        }

        [Route("api/modules/{moduleId}/sources/{sourceId}/data/all")]
        public async Task<GetRangeDataResponse> GetRange(string moduleId, string sourceId)
        {
            if (service.TryGetSensor(moduleId + '/' + sourceId, out var source))
            {
                // This returns the whole history with no limit, unlike the since route.
                var (points, currentpoint, status) = source.GetAll();
                // Uses the same response shape as the since route, so a client can read both the
                // same way.
                return new GetRangeDataResponse()
                {
                    points = points,
                    currentPoint = currentpoint,
                    status = status,
                    trialWarning = service.GetTrialWarning(),
                };
            }
            else
            {
                return null;
            }
        }
    }
}
