/*
 * Handles each HTTP request by building a new MSServiceContext around it and calling Process.
 * IsReusable returns false, so ASP.NET does not reuse a handler instance for a later request.
 */
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using MS.Services.Configuration;
using MS.Services.Properties;

namespace MS.Services
{
    public class HttpHandler : IHttpHandler
    {
        public HttpHandler()
        {
            
        }
 
        public void ProcessRequest(HttpContext context)
        {
            var serviceContext = new MSServiceContext(context);
            serviceContext.Process();
        }

        public bool IsReusable
        {
            get { return false; }
        }

    }
}
