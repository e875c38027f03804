/*
 * View model holding one string, Foo, set by two controllers.
 */
using DnnMvcBridge.Web.Mvc.Base;

namespace DotNetNuke.Modules.SampleMvcModule.Models
{
    public class SampleViewModel:ModuleViewModelBase
    {
        public string Foo { get; set; }
    }
}
