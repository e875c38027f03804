// Stand-in for DotNetNuke's ModuleControlBase: the portal's web control that module controls derive from.
namespace DotNetNuke.UI.Modules
{
    public class ModuleControlBase : System.Web.UI.UserControl
    {
    }
}
