/*
 * Unit tests that drive the MVC bridge in-process, with no web server: a small controller derived
 * from ModuleControllerBase, ViewData built the way the host fills it, and a fake
 * HttpContext.Current set per test. They check how redirect and link URLs are built, what fails
 * when the host's ViewData is absent, how the result filter fills a module view model, and the
 * output-capture and HTTP-method wrappers. HttpContext.Current is static and shared, so a test
 * that needs the current tab must call Request first.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using DnnMvcBridge;
using DnnMvcBridge.Web.Mvc.Base;
using DnnMvcBridge.Web.Mvc.Filters;
using DnnMvcBridge.Web.Mvc.Helpers;
using DotNetNuke.Modules.SampleMvcModule;
using DotNetNuke.Modules.SampleMvcModule.Models;
using Xunit;

namespace DnnMvcBridge.Tests
{
    public class BridgeTests
    {
        /// <summary>
        /// Wraps ModuleControllerBase's redirect helpers in public methods, so the tests can read
        /// the URLs they return and check which redirects throw.
        /// </summary>
        class TestController : ModuleControllerBase
        {
            public RedirectResult Go(string[] urlParams, string actionName, int moduleId)
            {
                // Tab 3 and control key Edit stay fixed; callers vary only the extra parameters,
                // the action and the module id.
                return DnnMvcRedirect(3, "Edit", urlParams, actionName, moduleId);
            }

            public RedirectResult GoAction(string actionName)
            {
                return DnnMvcRedirect(3, "", actionName);
            }

            public void Permanent() { RedirectPermanent("Default.aspx"); }
            public void ToAction() { RedirectToAction("Index"); }
            public void ToRoute() { RedirectToRoute("SampleMvcModule_Default"); }
        }

        class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        // Mono's Page constructor reads the configuration of HttpContext.Current, so the page is made
        // in the static constructor, before any test sets a request.
        static readonly Page Page;

        static BridgeTests()
        {
            Page = new Page();
        }

        // ViewData as MvcModuleApplication hands it to the controller.
        static ViewDataDictionary HostViewData()
        {
            // The controller, the filter and DnnLink in the tests below read these two keys; an
            // empty dictionary in their place produces the exceptions and empty links tested
            // further down.
            return new ViewDataDictionary { { "ModuleContext", new ViewControl().ModuleContext }, { "Page", Page } };
        }

        static HttpContext Request(string query)
        {
            // HttpContext.Current has to be set because ModuleInstanceContext.TabId reads the
            // request's tabid from it; the context is also returned for tests that need it
            // directly.
            return HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://127.0.0.1/Default.aspx?" + query, query),
                                                         new HttpResponse(new StringWriter()));
        }

        [Fact]
        public void DnnMvcRedirectAppendsActionThenMidWithoutChangingTheCallersArray()
        {
            var controller = new TestController { ViewData = HostViewData() };
            var urlParams = new[] { "id=5" };

            // Worked order: tabid=3 and ctl=Edit first, then the caller's id=5, then action=Save,
            // then mid=42.
            Assert.Equal("Default.aspx?tabid=3&ctl=Edit&id=5&action=Save&mid=42", controller.Go(urlParams, "Save", 42).Url);
            // Appending action and mid must leave the caller's array exactly as it was.
            Assert.Equal(new[] { "id=5" }, urlParams);
            Assert.Equal("Default.aspx?tabid=3&ctl=Edit&action=Save&mid=42", controller.Go(null, "Save", 42).Url);
            // A null action adds no action parameter, but mid is still appended.
            Assert.Equal("Default.aspx?tabid=3&ctl=Edit&mid=42", controller.Go(null, null, 42).Url);
            // An empty control key drops ctl, and this overload adds no mid at all.
            Assert.Equal("Default.aspx?tabid=3&action=Save", controller.GoAction("Save").Url);
        }

        [Fact]
        public void ControllerWithoutHostThrowsAndUnsupportedRedirectsThrow()
        {
            var controller = new TestController();

            // Without the host's ViewData, ModuleContext, Page and a redirect built from the
            // module context all throw NullReferenceException.
            Assert.Throws<NullReferenceException>(() => controller.ModuleContext);
            Assert.Throws<NullReferenceException>(() => controller.Page);
            Assert.Throws<NullReferenceException>(() => controller.GoAction("Save"));
            // Permanent, action and route redirects are not supported and throw
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => controller.Permanent());
            Assert.Throws<NotImplementedException>(() => controller.ToAction());
            Assert.Throws<NotImplementedException>(() => controller.ToRoute());
        }

        [Fact]
        public void FilterFillsModuleViewModelAndLeavesOtherModelsAlone()
        {
            var controller = new TestController { ViewData = HostViewData() };
            var model = new SampleViewModel { Foo = "Hello DNN!" };
            controller.ViewData.Model = model;

            // The filter copies ModuleContext and Page from ViewData onto a SampleViewModel; the
            // asserts require the very same instances, not copies.
            new DnnModuleControlAction().OnResultExecuting(new ResultExecutingContext { Controller = controller });

            Assert.Same(controller.ViewData["ModuleContext"], model.ModuleContext);
            Assert.Same(Page, model.Page);

            // A model of any other type is left untouched.
            controller.ViewData.Model = "other";
            new DnnModuleControlAction().OnResultExecuting(new ResultExecutingContext { Controller = controller });
            Assert.Equal("other", controller.ViewData.Model);
        }

        [Fact]
        public void DnnLinkFollowsTheRedirectRulesAndIsEmptyWithoutModuleContext()
        {
            Request("tabid=7");
            var html = new HtmlHelper(new ViewContext(), new ViewDataContainer { ViewData = HostViewData() });
            var urlParams = new[] { "id=5" };

            // These calls take the tab from the request's tabid=7 set above; an empty action gives
            // the bare tab URL.
            Assert.Equal("Default.aspx?tabid=7&action=Save", html.DnnLink("Save"));
            Assert.Equal("Default.aspx?tabid=7", html.DnnLink(""));
            // Same rules as DnnMvcRedirect: the caller's parameters, then action, then mid, with
            // the caller's array left unchanged.
            Assert.Equal("Default.aspx?tabid=3&ctl=Edit&id=5&action=Save&mid=42", html.DnnLink(3, "Edit", urlParams, "Save", 42));
            Assert.Equal(new[] { "id=5" }, urlParams);
            // A module id of 0 adds no mid parameter.
            Assert.Equal("Default.aspx?tabid=3&ctl=Edit&action=Save", html.DnnLink(3, "Edit", "Save", 0));
            Assert.Equal("Default.aspx?tabid=3&mid=42", html.DnnLink(3, null, (string[])null, 42));

            // With no ModuleContext in ViewData, DnnLink returns an empty string instead of
            // throwing.
            var bare = new HtmlHelper(new ViewContext(), new ViewDataContainer { ViewData = new ViewDataDictionary() });
            Assert.Equal("", bare.DnnLink("Save"));
            Assert.Equal("", bare.DnnLink(3, "Edit", "Save", 42));
        }

        [Fact]
        public void CaptureContextBuffersOutputUntilDisposed()
        {
            // The original writer is kept so the test can check that disposing the capture puts it
            // back.
            var context = new HttpContextWrapper(Request(""));
            TextWriter original = context.Response.Output;

            using (var capture = new CaptureContext(context))
            {
                context.Response.Write("captured");
                // Inside the using block, writes to the response land in the capture rather than
                // in the original writer.
                Assert.Equal("captured", capture.GetOutput());
            }

            Assert.Same(original, context.Response.Output);
        }

        [Fact]
        public void OverrideHttpMethodRequestReportsGivenMethodAndDelegatesTheRest()
        {
            // The wrapper reports the given method, while other members such as the query string
            // still come from the wrapped request.
            var request = new OverrideHttpMethodHttpRequestWrapper(Request("tabid=7").Request, "POST");

            Assert.Equal("POST", request.HttpMethod);
            Assert.Equal("7", request.QueryString["tabid"]);
        }
    }
}
