/*
 * Registers the PD MVC area with one route, PD/{controller}/{action}/{id}; action defaults to
 * Index and id is optional, but the controller segment has no default and is required.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.PD
{
    public class PDAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "PD";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "PD_default",
                "PD/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
