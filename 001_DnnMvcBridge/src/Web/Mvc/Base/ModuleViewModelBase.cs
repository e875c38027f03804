/*
 * ModuleContext and Page are filled from ViewData by DnnModuleControlAction.
 */
using DotNetNuke.UI.Modules;

namespace DnnMvcBridge.Web.Mvc.Base
{
    public class ModuleViewModelBase
    {
        public ModuleInstanceContext ModuleContext { get; set; }
        public System.Web.UI.Page Page { get; set; }
    }
}
