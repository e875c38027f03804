using System.Web;

namespace DnnMvcBridge.Web
{
    /// <summary>
    /// This class is used to wrap the HttpContextBase object so we can
    /// override for sepcific things like Request, Response, Server etc. for tweaking or
    /// simply delegation for more convenient properties
    /// </summary>
    internal class MvcModuleHttpContextWrapper : HttpContextWrapper
    {
        /// <summary>
        /// Adds no behavior; every member delegates to the wrapped HttpContext.
        /// </summary>
        public MvcModuleHttpContextWrapper(HttpContext httpContext)
            : base(httpContext)
        {
        }
    }
}
