using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Hosting
{
    public static class RequestLoggingMiddleware
    {
        public static async Task InvokeAsync(HttpContext context,
            System.Func<Task> next)
        {
            // This is logged before and after the rest of the pipeline: the request, then the
            // response's status.
            Trace.TraceInformation("Web request: {0}", context.Request);
            await next();
            Trace.TraceInformation("Web response: {0}", context.Response.StatusCode);
        }
    }
}
