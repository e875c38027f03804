/*
 * Gives module controllers the DNN module context and page that MvcModuleApplication puts into
 * ViewData before it executes them, and builds DNN navigation redirects. The DnnMvcRedirect
 * overloads call one another in a chain. Those taking an action name append "action=<name>", those
 * taking a module id append "mid=<id>" when it is positive, and the last one asks
 * ModuleContext.NavigateUrl for the URL and redirects to it. Route-based and permanent redirects
 * throw, so an action redirects through these helpers or through Redirect with a finished URL.
 */
using System;
using System.Web.Mvc;
using DotNetNuke.UI.Modules;

namespace DnnMvcBridge.Web.Mvc.Base
{
    /// <summary>
    /// Controller base for Module Controllers. Provides base features like 
    /// DNN ModuleContext access etc.
    /// </summary>
    public class ModuleControllerBase : Controller
    {       
        /// <summary>
        /// Reads the context stored under "ModuleContext" in ViewData and throws when the key is
        /// missing or holds another type, so this works only in a controller whose ViewData was
        /// filled that way.
        /// </summary>
        public ModuleInstanceContext ModuleContext
        {
            get
            {
                ModuleInstanceContext context =
                    ViewData["ModuleContext"] as ModuleInstanceContext;
               

                if (context == null)
                    throw (new NullReferenceException("Unable to get ModuleInstanceContext from ViewData"));

                return context;
            }
        }



        /// <summary>
        /// Same lookup as ModuleContext, but for the "Page" entry in ViewData.
        /// </summary>
        public System.Web.UI.Page Page
        {
            get
            {
                System.Web.UI.Page page = ViewData["Page"] as System.Web.UI.Page;
                if (page == null)
                    throw (new NullReferenceException("Unable to get Page from ViewData"));

                return page;
            }
        }

        #region Helper Methods
        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, string actionName)
        {
            return DnnMvcRedirect(tabId, controlKey, new string[0], actionName, 0);
        }

        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, string[] urlParams, string actionName)
        {
            return DnnMvcRedirect(tabId, controlKey, urlParams, actionName, 0);
        }

        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, string actionName, int moduleId)
        {
            return DnnMvcRedirect(tabId, controlKey, new string[0], actionName, moduleId);
        }

        /// <summary>
        /// Example: urlParams {"id=3"}, action "Edit" and moduleId 12 become {"id=3","action=Edit"}
        /// here, then {"id=3","action=Edit","mid=12"} in the next overload. A null array with an
        /// empty action stays null.
        /// </summary>
        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, string[] urlParams, string actionName, int moduleId)
        {
            if (urlParams != null)
            {
                if (!string.IsNullOrEmpty(actionName))
                {
                    // Array.Resize allocates a new array and copies into it, so the caller's array
                    // keeps its original contents.
                    Array.Resize(ref urlParams, urlParams.Length + 1);
                    urlParams[urlParams.Length - 1] = "action=" + actionName;
                }
            }
            else if (!string.IsNullOrEmpty(actionName))
            {
                urlParams = new[] { "action=" + actionName };
            }

            return DnnMvcRedirect(tabId, controlKey, urlParams, moduleId);
        }

        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, int moduleId)
        {
            return DnnMvcRedirect(tabId, controlKey, new string[0], moduleId);
        }

        /// <summary>
        /// Only a positive moduleId adds "mid=". Zero, which the shorter overloads pass, or a
        /// negative id leaves urlParams unchanged, even when it is null.
        /// </summary>
        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, string[] urlParams, int moduleId)
        {
            if (moduleId > 0)
            {
                if (urlParams != null)
                {
                    Array.Resize(ref urlParams, urlParams.Length + 1);
                    urlParams[urlParams.Length - 1] = "mid=" + moduleId;
                }
                else
                    urlParams = new string[] { "mid=" + moduleId };
            }

            return DnnMvcRedirect(tabId, controlKey, urlParams);
        }

        protected RedirectResult DnnMvcRedirect(int tabId, string controlKey, string[] urlParams)
        {
            // Every DnnMvcRedirect overload ends here, so ModuleContext throws if ViewData lacks
            // the context.
            string url = ModuleContext.NavigateUrl(tabId, controlKey, false, urlParams);

            return Redirect(url);
        }
        #endregion

        #region MVC Base Overrides

        /// <summary>
        /// Passes straight through to the base implementation; DnnMvcRedirect depends on this
        /// override not throwing.
        /// </summary>
        protected override RedirectResult Redirect(string url)
        {
            return base.Redirect(url);
        }

        protected override RedirectResult RedirectPermanent(string url)
        {
            throw new NotImplementedException("RedirectPermanent is not supported in DNN modules using DnnMvcBridge");
        }

        /// <summary>
        /// This and the other route-based or permanent redirects throw NotImplementedException.
        /// When MvcModuleApplication runs the controller, it catches the exception and writes its
        /// HTML-encoded message into the module output.
        /// </summary>
        protected override RedirectToRouteResult RedirectToAction(string actionName, string controllerName, System.Web.Routing.RouteValueDictionary routeValues)
        {
            throw new NotImplementedException("RedirectToAction is not supported in DNN modules using DnnMvcBridge");
        }


        protected override RedirectToRouteResult RedirectToActionPermanent(string actionName, string controllerName, System.Web.Routing.RouteValueDictionary routeValues)
        {
            throw new NotImplementedException("RedirectToActionPermanent is not supported in DNN modules using DnnMvcBridge");
        }

        protected override RedirectToRouteResult RedirectToRoute(string routeName, System.Web.Routing.RouteValueDictionary routeValues)
        {
            throw new NotImplementedException("RedirectToRoute is not supported in DNN modules using DnnMvcBridge");
        }

        protected override RedirectToRouteResult RedirectToRoutePermanent(string routeName, System.Web.Routing.RouteValueDictionary routeValues)
        {
            throw new NotImplementedException("RedirectToRoutePermanent is not supported in DNN modules using DnnMvcBridge");
        }
        #endregion

    }
}
