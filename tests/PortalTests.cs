/*
 * Integration tests that run the portal as a separate process and check the HTML it serves. xUnit
 * creates one Portal for the test class through IClassFixture, so every test shares the same
 * running server. Portal starts that server, polls it until a page answers, and stops it when
 * disposed. Requests go through WebClient, or over raw sockets when many must run at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace DnnMvcBridge.Tests
{
    /// <summary>
    /// Starts the stand-in portal through the README's start command and stops it after the tests.
    /// </summary>
    public class Portal : IDisposable
    {
        const string Port = "8790";
        readonly Process _process;

        public Portal()
        {
            // Walks up from the test binaries' directory until it finds one that holds start.sh,
            // which becomes the start script's working directory.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh")))
                root = Path.GetDirectoryName(root);

            var start = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = root, UseShellExecute = false };
            // The port goes to the script in the PORT environment variable and is used again for
            // every request below.
            start.EnvironmentVariables["PORT"] = Port;
            _process = Process.Start(start);

            // Polls the home page once a second: tries 0 to 180 make 181 attempts, about three
            // minutes, before the last WebException is rethrown; it gives up sooner if the process
            // has already exited.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    Get("Default.aspx?tabid=1");
                    return;
                }
                catch (WebException)
                {
                    if (tries == 180 || _process.HasExited)
                        throw;
                    Thread.Sleep(1000);
                }
            }
        }

        public string Get(string path)
        {
            return new WebClient().DownloadString("http://127.0.0.1:" + Port + "/" + path);
        }

        // A plain HTTP/1.0 request on its own socket, so that many can run at once.
        public string GetOnNewConnection(string path)
        {
            using (var client = new TcpClient("127.0.0.1", int.Parse(Port)))
            {
                var writer = new StreamWriter(client.GetStream());
                writer.Write("GET /" + path + " HTTP/1.0\r\n\r\n");
                writer.Flush();
                // Under HTTP/1.0 the server closes the connection after one response, so ReadToEnd
                // returns; the text holds the status line and headers as well as the body.
                return new StreamReader(client.GetStream()).ReadToEnd();
            }
        }

        public void Dispose()
        {
            // Sends SIGTERM through the kill command and waits for that command, then waits for
            // the portal process itself to exit.
            Process.Start("kill", "-TERM " + _process.Id).WaitForExit();
            _process.WaitForExit();
        }
    }

    public class PortalTests : IClassFixture<Portal>
    {
        readonly Portal _portal;

        public PortalTests(Portal portal)
        {
            _portal = portal;
        }

        [Fact]
        public void ViewPageShowsHomeThenFooModule()
        {
            string page = _portal.Get("Default.aspx?tabid=1");

            // The Home module must appear before the Foo module on the page.
            int home = page.IndexOf("<div>Home: Hello DNN!</div>", StringComparison.Ordinal);
            Assert.True(home >= 0, page);
            Assert.True(page.IndexOf("<div>Foo: a view with no model</div>", StringComparison.Ordinal) > home, page);

            // Three rounds of 200 simultaneous requests, each on its own LongRunning task and
            // socket, check that every response still contains both modules.
            for (int round = 0; round < 3; round++)
            {
                var pages = Enumerable.Range(0, 200).Select(n => Task.Factory.StartNew(
                    () => _portal.GetOnNewConnection("Default.aspx?tabid=1"), TaskCreationOptions.LongRunning)).ToArray();
                Assert.All(pages, request =>
                {
                    Assert.Contains("<div>Home: Hello DNN!</div>", request.Result);
                    Assert.Contains("<div>Foo: a view with no model</div>", request.Result);
                });
            }
        }

        [Fact]
        public void UnknownActionShowsEncodedMessageInPlaceOfThatModule()
        {
            // The action is a space-padded Nope; the page must show the not-found message with the
            // name unpadded and its quotes HTML-encoded in place of the Home module, while Foo
            // still renders.
            string page = _portal.Get("Default.aspx?tabid=1&action=%20Nope%20");

            Assert.Contains("A public action method &#39;Nope&#39; was not found", page);
            Assert.DoesNotContain("Hello DNN!", page);
            Assert.Contains("<div>Foo: a view with no model</div>", page);
        }

        [Fact]
        public void EditPageShowsEditViewAlone()
        {
            // ctl=Edit gives the Edit view alone, without the modules of the plain tab.
            string page = _portal.Get("Default.aspx?tabid=1&ctl=Edit");

            Assert.Contains("<div>Edit: Hello DNN!</div>", page);
            Assert.DoesNotContain("Home:", page);
            Assert.DoesNotContain("Foo:", page);
        }

        [Fact]
        public void ModuleRouteReachesControllersAfterPageRender()
        {
            // The module route is requested only after a full page render; its body, trimmed, must
            // be exactly the Edit view.
            _portal.Get("Default.aspx?tabid=1");

            Assert.Equal("<div>Edit: Hello DNN!</div>", _portal.Get("DesktopModules/SampleMvcModule/Edit/Index").Trim());
        }
    }
}
