/*
 * Builds a SampleViewModel whose Foo reads "Hello DNN!" and passes it to the Index view of the
 * Edit controller, which EditControl names as its target.
 */
using System.Web.Mvc;
using DnnMvcBridge.Web.Mvc.Base;
using DnnMvcBridge.Web.Mvc.Filters;
using DotNetNuke.Modules.SampleMvcModule.Models;

namespace DotNetNuke.Modules.SampleMvcModule.Controllers
{
    public class EditController : ModuleControllerBase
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
