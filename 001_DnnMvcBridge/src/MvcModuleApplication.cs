using System;
using System.Globalization;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.UI;
using DotNetNuke.UI.Modules;
using DnnMvcBridge.Web;

namespace DnnMvcBridge
{
    /// <summary>
    /// DNN MVC Controller class
    /// </summary>
    /// <remarks>
    /// The class uses the IControl DNN interface to provide rendering and ModuleContext
    /// properties that DNN implements through this interface used in UI templates.
    /// </remarks>
    public abstract class MvcModuleApplication : ModuleControlBase, IModuleControl
    {
        #region Constants

        /// <summary>
        /// The {0} is filled with the module folder once, in InitViewEngine. The doubled braces
        /// come out of that format as {0} and {1}, which Razor later fills with the view name and
        /// the controller name. Example: folder "MyModule" gives
        /// "~/DesktopModules/MyModule/Views/{1}/{0}.cshtml".
        /// </summary>
        private const string ControllerMasterFormat = @"~/DesktopModules/{0}/Views/{{1}}/{{0}}.cshtml";
        private const string SharedMasterFormat = @"~/DesktopModules/{0}/Views/Shared/{{0}}.cshtml";
        private const string ControllerViewFormat = @"~/DesktopModules/{0}/Views/{{1}}/{{0}}.cshtml";
        private const string SharedViewFormat = @"~/DesktopModules/{0}/Views/Shared/{{0}}.cshtml";
        private const string ControllerPartialFormat = @"~/DesktopModules/{0}/Views/{{1}}/{{0}}.cshtml";
        private const string SharedPartialFormat = @"~/DesktopModules/{0}/Views/Shared/{{0}}.cshtml";

        #endregion

        private ModuleInstanceContext _moduleContext;

        // The view engines and routes that a render sets up are application-wide, so renders
        // running on other request threads wait for the one in progress.
        private static readonly object RenderLock = new object();


        #region Properties

        /// <summary>
        /// Override in Derived Control to specify the default Controller
        /// </summary>
        protected abstract string ControllerName { get; set; }

        /// <summary>
        /// Override in Derived Control to specify the default action
        /// </summary>
        protected abstract string ActionName { get; set; }

        /// <summary>
        /// Name of the Namespace the contains controllers for this module
        /// </summary>
        protected abstract string[] ControllerNamespaces { get; }

        /// <summary>
        /// Folder Path (like Folder/ for a module installation.
        /// Relative to DNN Installation path     
        /// </summary>
        protected abstract string FolderPath { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Overridable method that is called to add or update any routes
        /// that are required for this module.
        /// </summary>
        /// <param name="routes">RouteTable.Routes to which you can add module routes.</param>
        protected abstract void MapModuleRoutes(RouteCollection routes);

        #endregion

        #region Event Handlers

        /// <summary>
        /// base.OnInit is not called, so the control's Init event is never raised and the base
        /// class's init logic does not run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // *** Suppress initialization logic in the Module (IControl) Base handler
        }

        /// <summary>
        /// This method renders the output to the output stream
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderControl(HtmlTextWriter writer)
        {
            // The whole module output is the captured MVC result, written as one block in place of
            // normal child control rendering.
            IHtmlString output;
            lock (RenderLock)
                output = RenderMvcAction();
            writer.WriteLine(output);
        }


        /// <summary>
        /// This method invokes the MVC controller via the appropriate
        /// ControllerFactory, while capturing the output it produces
        /// and writing it into a string buffer that can be returned as a string.
        /// </summary>
        /// <returns></returns>
        IHtmlString RenderMvcAction()
        {
            //// ** Force the ViewEngine first so the first request will work
            InitViewEngine(this.FolderPath);


            //// *** Extract the controller and action from the path from the route data
            RequestContext currentContext = HttpContext.Current.Request.RequestContext;

            IHtmlString output;

            // With no request context it returns fixed error markup instead of throwing.
            if (currentContext != null)
            {
                string controllerName = GetControllerName(currentContext);
                string actionName = GetActionName(currentContext);

                // While this is open, anything written to Response.Output goes into the capture
                // buffer. Leaving the using block puts the original writer back, even when an
                // exception escapes.
                using (CaptureContext captureContext = new CaptureContext(currentContext.HttpContext))
                {
                    // The new RouteData takes only the route and handler from the page request,
                    // not its values or tokens. Only controller, action and namespaces reach the
                    // controller. MapModuleRoutes below runs on every render against the global
                    // route table, so overrides must tolerate being called again.
                    RouteData routeData = new RouteData(currentContext.RouteData.Route, currentContext.RouteData.RouteHandler);
                    if (routeData.Values.ContainsKey("controller"))
                        routeData.Values["controller"] = controllerName;
                    else
                        routeData.Values.Add("controller", controllerName);

                    if (routeData.Values.ContainsKey("action"))
                        routeData.Values["action"] = actionName;
                    else
                        routeData.Values.Add("action", actionName);
                    
                    // The default controller factory searches only these namespaces for the
                    // controller type, which keeps same-named controllers elsewhere from being
                    // picked.
                    routeData.DataTokens.Add("namespaces", ControllerNamespaces);

                    //// *** Allow the module to map any routes it might require dynamically
                    MapModuleRoutes(RouteTable.Routes);

                    //// *** Wrap context so we can set up the route data
                    MvcModuleHttpContextWrapper wrappedContext = new MvcModuleHttpContextWrapper(HttpContext.Current);
                    // The controller runs against the live HttpContext but with the module's route
                    // data, not the page's.
                    RequestContext requestContext = new RequestContext(wrappedContext, routeData);

                    //// *** Get the controller factory 
                    IControllerFactory factory = ControllerBuilder.Current.GetControllerFactory();

                    // Example: "Home" resolves to a HomeController in ControllerNamespaces. A
                    // controller that implements IController without deriving from ControllerBase
                    // becomes null here and is rejected.
                    ControllerBase controller = factory.CreateController(requestContext, controllerName) as ControllerBase;

                    if (controller == null)
                        throw new InvalidOperationException("controller Instance is null");

                    // *** send in ModuleContext and Page
                    controller.ViewData["ModuleContext"] = ModuleContext;
                    // The keys "ModuleContext" and "Page" are read by ModuleControllerBase,
                    // DnnModuleControlAction and DnnLinkExtensions. A rename must change all of
                    // them.
                    controller.ViewData["Page"] = Page;
                   
                    // An exception from the action does not propagate. Its HTML-encoded message is
                    // appended to whatever was already captured, so the rest of the portal page
                    // still renders. The controller is released either way.
                    try
                    {
                        ((IController)controller).Execute(requestContext);
                    }
                    catch (Exception ex)
                    {
                        captureContext.CaptureOutput.Write(HttpUtility.HtmlEncode(ex.Message));
                    }
                    finally
                    {
                        factory.ReleaseController(controller);
                    }

                    output = new HtmlString(captureContext.GetOutput());
                }
            }
            else
            {
                return new HtmlString("<div>DnnMvcBridge: Unable to get the Request Context.</div>");
            }

            return output;
        }


        /// <summary>
        /// Clears every view engine registered in the application and installs a single Razor
        /// engine for this module's folder. The collection is application-wide, so every render
        /// replaces engines added by anything else.
        /// </summary>
        static void InitViewEngine(string folderPath)
        {
            // Example: "/MyModule/" becomes "MyModule".
            folderPath = NormalizeFolderPath(folderPath);

            var masterLocations = new[] {
                String.Format(CultureInfo.InvariantCulture, ControllerMasterFormat, folderPath),
                String.Format(CultureInfo.InvariantCulture, SharedMasterFormat, folderPath)
                };

            var viewLocations = new[] {
                String.Format(CultureInfo.InvariantCulture, ControllerViewFormat, folderPath),
                String.Format(CultureInfo.InvariantCulture, SharedViewFormat, folderPath),
                String.Format(CultureInfo.InvariantCulture, ControllerPartialFormat, folderPath),
                String.Format(CultureInfo.InvariantCulture, SharedPartialFormat, folderPath)
            };

            ViewEngines.Engines.Clear();
           
            ViewEngines.Engines.Add(new RazorViewEngine
            {
                MasterLocationFormats = masterLocations,
                ViewLocationFormats = viewLocations,
                PartialViewLocationFormats = viewLocations
            });
        }

        /// <summary>
        /// Normalized folder path to strip out any leading or trailing / characters
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string NormalizeFolderPath(string path)
        {
            // Trims every leading and trailing '/', not just one. Null or empty input is returned
            // unchanged.
            if (!string.IsNullOrEmpty(path))
                return path.Trim('/');
            return path;
        }
        #endregion

        #region Helper Operations

        string GetControllerName(RequestContext context)
        {
            string controllerName;

            // A non-empty ControllerName from the derived class wins over the request. Only a
            // value taken from Request.Params is trimmed, and it falls back to "Home" when
            // missing.
            if (!string.IsNullOrEmpty(this.ControllerName))
                controllerName = this.ControllerName;
            else
            {
                controllerName = context.HttpContext.Request.Params["controller"];
                if (string.IsNullOrEmpty(controllerName))
                    controllerName = "Home";
                controllerName = controllerName.Trim();
            }

            return controllerName;
        }
        string GetActionName(RequestContext context)
        {
            string actionName;

            // A non-empty ActionName from the derived class wins. Otherwise the "action" request
            // parameter is used, trimmed, falling back to "Index".
            if (!string.IsNullOrEmpty(this.ActionName))
                actionName = this.ActionName;
            else
            {
                actionName = context.HttpContext.Request.Params["action"];
                if (string.IsNullOrEmpty(actionName))
                    actionName = "Index";
                actionName = actionName.Trim();
            }

            return actionName;
        }

        #endregion

        #region IControl

        /// <summary>
        /// Always Thrown Exception since we handle <remarks/>UI requests directly
        /// </summary>
        public System.Web.UI.Control Control
        {
            // Any read of this property throws.
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Always Thrown Exception since we handle <remarks/>UI requests directly
        /// </summary>
        public string ControlPath { get { throw new NotImplementedException(); } }
        
        /// <summary>
        /// Always Thrown Exception since we handle <remarks/>UI requests directly
        /// </summary>
        public string ControlName { get { throw new NotImplementedException(); } }

        public string LocalResourceFile
        {
            get
            {                
                // Always returns empty, and assigned values are discarded.
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Required IModuleControl interface to control ModuleContext
        /// </summary>
        public new ModuleInstanceContext ModuleContext
        {
            get
            {
                // Created once per control, on first use. Because of "new", code holding this
                // object as ModuleControlBase gets the base member, not this one.
                return _moduleContext ??
                       (_moduleContext = new ModuleInstanceContext(this));
            }
        }
        #endregion
    }
}
