/*
 * Wraps an HTTP context so every read of Request returns a new
 * OverrideHttpMethodHttpRequestWrapper built from the underlying request and the method string
 * passed at construction, while other members come from the base wrapper.
 */
using System.Web;

namespace DnnMvcBridge
{
    internal class OverrideRequestHttpContextWrapper : HttpContextWrapper
    {
        private readonly HttpContext _httpContext;

        private string _method = "GET";
        
        public OverrideRequestHttpContextWrapper(HttpContext httpContext, string method)
            : base(httpContext)
        {
            _method = method;
            _httpContext = httpContext;
        }

        public override HttpRequestBase Request
        {
            get { return new OverrideHttpMethodHttpRequestWrapper(_httpContext.Request, _method); }
        }
    }
}
