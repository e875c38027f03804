/*
 * Module control that points the shared MVC module base at the Foo controller and its Index action
 * through the ControllerName and ActionName overrides.
 */
using System;

namespace DotNetNuke.Modules.SampleMvcModule
{
    public class SingleViewControl : SampleMvcModuleBase
    {
        private string _controllerName = "Foo";
        private string _actionName = "Index";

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
