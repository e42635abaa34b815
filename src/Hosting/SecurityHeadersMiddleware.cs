/*
 * Adds an ETag header, whose value comes from the string table, to the response before passing the
 * request on down the pipeline.
 */
using System.Threading.Tasks;
using App.Strings;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Hosting
{
    public static class SecurityHeadersMiddleware
    {
        public static async Task InvokeAsync(HttpContext context,
            System.Func<Task> next)
        {
            context.Response.Headers.Add("ETag", new StringValues(new[] { StringTable.GetString83() }));
            await next();
        }
    }
}
