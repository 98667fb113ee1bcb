/*
 * Registers the RHH area, so URLs of the form RHH/{controller}/{action}/{id} reach its controllers
 * with action defaulting to Index; for example RHH/Conductor/Bandeja runs
 * ConductorController.Bandeja.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.RHH
{
    public class RHHAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "RHH";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "RHH_default",
                "RHH/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
