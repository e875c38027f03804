// Stand-in for DotNetNuke's IModuleControl: only the members that MvcModuleApplication implements.
namespace DotNetNuke.UI.Modules
{
    public interface IModuleControl
    {
        System.Web.UI.Control Control { get; }
        string ControlPath { get; }
        string ControlName { get; }
        string LocalResourceFile { get; set; }
        ModuleInstanceContext ModuleContext { get; }
    }
}
