/*
 * Abstract base for the three module controls: it maps one MVC route under the module folder and
 * limits controller lookup to the Controllers namespace, while each subclass only names its
 * controller and action.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using DnnMvcBridge;

namespace DotNetNuke.Modules.SampleMvcModule
{
    public abstract class SampleMvcModuleBase : MvcModuleApplication
    {
        private readonly string[] _controllerNamespaces = new string[] {"DotNetNuke.Modules.SampleMvcModule.Controllers"};

        #region Control Creation

        protected override void OnInit(EventArgs e)
        {
        }

        #endregion

        #region Routing 

        protected override void MapModuleRoutes(RouteCollection routes)
        {
            // The name check keeps repeated calls from mapping the same route name twice, which
            // RouteCollection rejects.
            if (routes["SampleMvcModule_Default"] == null)
            {
                // With FolderPath "SampleMvcModule", the doubled braces survive string.Format,
                // giving DesktopModules/SampleMvcModule/{controller}/{action}/{id}.
                routes.MapRoute(
                    "SampleMvcModule_Default",
                    string.Format("DesktopModules/{0}/{{controller}}/{{action}}/{{id}}", FolderPath),
                    new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                    new string[] {"DotNetNuke.Modules.SampleMvcModule.Controllers"}
                    );
            }
        }

        protected override string[] ControllerNamespaces
        {
            get { return _controllerNamespaces; }
        } 

        protected override string FolderPath
        {
            get { return "SampleMvcModule"; }
        }

        #endregion

    }
}
