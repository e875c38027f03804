/*
 * Builds DNN navigation URLs as strings for use in views, using the same parameter rules as the
 * controller's redirect helpers. An action name is appended as "action=<name>", a positive module
 * id as "mid=<id>", and the URL comes from ModuleContext.NavigateUrl. The context is read from
 * ViewData, and when it is absent every overload returns an empty string instead of throwing.
 */
using System;
using System.Web.Mvc;
using System.Web.UI;
using DotNetNuke.UI.Modules;

namespace DnnMvcBridge.Web.Mvc.Helpers
{
    public static class DnnLinkExtensions
    {
        public static string DnnLink(this HtmlHelper helper, string actionName)
        {
            string url = "";

            ModuleInstanceContext context = GetModuleContext(helper);
            if(context != null)
            {
                // Links to the current tab with an empty control key. If actionName is empty, the
                // single array element stays null and is passed on.
                string[] urlParams = new string[1];

                if(!string.IsNullOrEmpty(actionName))
                    urlParams[0] = "action=" + actionName;

                url = context.NavigateUrl(context.TabId,string.Empty,false,urlParams);
                
                    
            }

            return url;
        }

        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, string actionName)
        {
            return DnnLink(helper, tabId, controlKey, new string[0], actionName, 0);
        }

        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, string[] urlParams, string actionName)
        {
            return DnnLink(helper, tabId, controlKey, urlParams, actionName, 0);
        }

        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, string actionName, int moduleId)
        {
            return DnnLink(helper, tabId, controlKey, new string[0], actionName, moduleId);
        }

        /// <summary>
        /// Example: urlParams {"id=3"}, action "Edit" and moduleId 7 become {"id=3","action=Edit"}
        /// here and {"id=3","action=Edit","mid=7"} in the next overload.
        /// </summary>
        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, string[] urlParams, string actionName, int moduleId)
        {
            if (urlParams != null)
            {
                if (!string.IsNullOrEmpty(actionName))
                {
                    // Array.Resize creates a new array, so the caller's array is left as it was.
                    Array.Resize(ref urlParams, urlParams.Length + 1);
                    urlParams[urlParams.Length - 1] = "action=" + actionName;
                }
            }
            else if (!string.IsNullOrEmpty(actionName))
            {
                urlParams = new[] { "action=" + actionName };
            }

            return DnnLink(helper, tabId, controlKey, urlParams, moduleId);
        }

        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, int moduleId)
        {
            return DnnLink(helper, tabId, controlKey, new string[0], moduleId);
        }


        /// <summary>
        /// The moduleId of 0 supplied by the shorter overloads adds nothing, and a null urlParams
        /// is passed on unchanged.
        /// </summary>
        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, string[] urlParams, int moduleId)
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

            return DnnLink(helper,tabId, controlKey, urlParams);
        }

        /// <summary>
        /// Every tab-based overload ends here, and without a context the result is "".
        /// </summary>
        public static string DnnLink(this HtmlHelper helper, int tabId, string controlKey, string[] urlParams)
        {
            string url = "";

            ModuleInstanceContext context = GetModuleContext(helper);
            if (context != null)
            {                
                url = context.NavigateUrl(tabId, controlKey, false, urlParams);
            }

            return url;
        }

        /// <summary>
        /// Get ModuleContext in a ControllerBased DNN Module Request
        /// </summary>
        /// <param name="helper"></param>
        /// <returns></returns>
        private static ModuleInstanceContext GetModuleContext(HtmlHelper helper)
        {
            // The as-cast yields null when the key is missing or holds another type, and the
            // callers turn that into an empty URL.
            return helper.ViewData["ModuleContext"] as ModuleInstanceContext;
        }
    }
}
