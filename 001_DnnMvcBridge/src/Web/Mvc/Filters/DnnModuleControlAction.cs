using System.Web;
using System.Web.Mvc;
using DotNetNuke.UI.Modules;
using DnnMvcBridge.Web.Mvc.Base;

namespace DnnMvcBridge.Web.Mvc.Filters
{
    /// <summary>
    /// Filter provides access to DNN properties to a ViewModel
    /// if one is passed in. This filter provides access to:
    /// 
    ///     Page
    ///     ModuleContext
    /// 
    /// for ViewModels.
    /// </summary>
    public class DnnModuleControlAction : ActionFilterAttribute
    {
        /// <summary>
        /// Runs before the view renders, so views can use ModuleContext and Page on models derived
        /// from ModuleViewModelBase. Null models and other model types are left alone. Values
        /// already on the model are overwritten, with null if ViewData lacks them.
        /// </summary>
        public override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            ModuleViewModelBase model = filterContext.Controller.ViewData.Model as ModuleViewModelBase;
            if (model != null)
            {
                model.ModuleContext = filterContext.Controller.ViewData["ModuleContext"] as ModuleInstanceContext;
                model.Page = filterContext.Controller.ViewData["Page"] as System.Web.UI.Page;
            }
        }
    }
}
