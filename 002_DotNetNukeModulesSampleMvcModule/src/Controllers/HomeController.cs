/*
 * Serves the Index action of the Home controller, the route's default controller and ViewControl's
 * target, passing a model whose Foo is "Hello DNN!".
 */
using System.Web.Mvc;
using DnnMvcBridge.Web.Mvc.Base;
using DnnMvcBridge.Web.Mvc.Filters;
using DotNetNuke.Modules.SampleMvcModule.Models;

namespace DotNetNuke.Modules.SampleMvcModule.Controllers
{
    public class HomeController : ModuleControllerBase
    {
        [DnnModuleControlAction]
        public ActionResult Index()
        {
            var model = new SampleViewModel
                        {
                            Foo = "Hello DNN!"
                        };

            return View(model);
        }
    }
}
