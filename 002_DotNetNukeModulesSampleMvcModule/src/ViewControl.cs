/*
 * Module control that points the shared MVC module base at the Home controller through the
 * ControllerName and ActionName overrides.
 */
using System;

namespace DotNetNuke.Modules.SampleMvcModule
{
    public class ViewControl : SampleMvcModuleBase
    {
        private string _controllerName = "Home";
        /// <summary>
        /// Left empty, while the other two controls name Index here.
        /// </summary>
        private string _actionName = "";

        /// <summary>
        /// Runs only the base init, which SampleMvcModuleBase leaves empty.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }


        protected override void OnLoad(EventArgs e)
        {
        }


        protected override string ControllerName
        {
            get { return _controllerName; }
            set { _controllerName = value; }
        }

        protected override string ActionName
        {
            get { return _actionName; }
            set { _actionName = value; }
        }
    }
}
