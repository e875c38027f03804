// Stand-in for DotNetNuke's ModuleInstanceContext: the current tab and the portal's page URLs.
using System.Collections.Generic;
using System.Web;

namespace DotNetNuke.UI.Modules
{
    public class ModuleInstanceContext
    {
        public ModuleInstanceContext(IModuleControl moduleControl)
        {
        }

        /// <summary>
        /// The portal page (tab) the module is shown on: the request's "tabid" value, 0 when there is none.
        /// </summary>
        public int TabId
        {
            get
            {
                int tabId;
                int.TryParse(HttpContext.Current.Request["tabid"], out tabId);
                return tabId;
            }
        }

        /// <summary>
        /// Example: (5, "Edit", false, "id=1", null) gives "Default.aspx?tabid=5&amp;ctl=Edit&amp;id=1".
        /// </summary>
        public string NavigateUrl(int tabId, string controlKey, bool pageRedirect, params string[] additionalParameters)
        {
            var parts = new List<string> { "tabid=" + tabId };
            if (!string.IsNullOrEmpty(controlKey))
                parts.Add("ctl=" + controlKey);
            if (additionalParameters != null)
                parts.AddRange(System.Array.FindAll(additionalParameters, p => !string.IsNullOrEmpty(p)));
            return "Default.aspx?" + string.Join("&", parts);
        }
    }
}
