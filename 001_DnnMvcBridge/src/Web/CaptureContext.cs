using System.IO;
using System.Web;

namespace DnnMvcBridge.Web
{
    /// <summary>
    /// Captures the output on HttpContext so we can
    /// trap creation of HTML.
    /// </summary>
    public class CaptureContext : System.IDisposable
    {
        private HttpContextBase Context { get; set; }

        private TextWriter OriginalOutput { get; set; }

        public StringWriter CaptureOutput { get; private set; }

        /// <summary>
        /// Response.Output is redirected into a StringWriter until Dispose. Without Dispose the
        /// response keeps writing into the buffer. Nested captures unwind correctly only if
        /// disposed in reverse order.
        /// </summary>
        public CaptureContext(HttpContextBase context)
        {
            CaptureOutput = new StringWriter();  // initialize output cache

            //// *** replace output stream of the Response object
            OriginalOutput = context.Response.Output;
            Context = context;
            context.Response.Output = CaptureOutput;
        }

        /// <summary>
        /// Returns the rendered output
        /// </summary>
        /// <returns></returns>
        public string GetOutput()
        {
            return CaptureOutput.GetStringBuilder().ToString();
        }

        /// <summary>
        /// When disposed restores the original textwriter
        /// allowing for nestable calls.
        /// </summary>
        public void Dispose()
        {
            // The original writer is restored before the buffer is closed, so the response never
            // points at a disposed writer.
            Context.Response.Output = this.OriginalOutput;
            CaptureOutput.Dispose();
        }

    }
}
