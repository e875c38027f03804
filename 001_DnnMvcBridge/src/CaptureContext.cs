/*
 * Swaps an HTTP response's output writer for an in-memory one from construction until disposal, so
 * anything written meanwhile can be read back as a string; disposal puts the earlier writer back.
 */
using System;
using System.IO;
using System.Web;

namespace DnnMvcBridge
{
    public class CaptureContext : IDisposable
    {
        private HttpContextBase context { get; set; }
        private TextWriter originalOutput { get; set; }

        public StringWriter CaptureOutput { get; private set; }

        public CaptureContext(HttpContextBase context)
        {
            // keep track of the original response output
            CaptureOutput = new StringWriter();
            originalOutput = context.Response.Output;
            this.context = context;
            context.Response.Output = CaptureOutput;
        }

        public string GetOutput()
        {
            return CaptureOutput.GetStringBuilder().ToString();
        }

        public void Dispose()
        {
            // Restore first so later response writes never reach the disposed in-memory writer.
            context.Response.Output = originalOutput;
            CaptureOutput.Dispose();
        }
    }
}
