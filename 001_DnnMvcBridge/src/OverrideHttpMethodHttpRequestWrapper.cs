/*
 * Wraps an HttpRequest so HttpMethod reports a caller-chosen verb, while other members keep the
 * wrapped request's values.
 */
using System.Web;

namespace DnnMvcBridge
{
    public class OverrideHttpMethodHttpRequestWrapper : HttpRequestWrapper
    {
        private string _method = "GET";
        public OverrideHttpMethodHttpRequestWrapper(HttpRequest httpRequest, string method)
            : base(httpRequest)
        {
            // Stored as given, with no check, so the "GET" default never shows.
            _method = method;
        }
        public override string HttpMethod
        {
            get
            {
                return _method;
            }
        }
    }   
}
