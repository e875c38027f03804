/*
 * Serves the Index action of the Foo controller named by SingleViewControl, rendering its view
 * without a model.
 */
using System.Web.Mvc;
using DnnMvcBridge.Web.Mvc.Base;
using DnnMvcBridge.Web.Mvc.Filters;

namespace DotNetNuke.Modules.SampleMvcModule.Controllers
{
    public class FooController : ModuleControllerBase
    {
        [DnnModuleControlAction]
        public ActionResult Index()
        {
            return View();
        }
    }
}
