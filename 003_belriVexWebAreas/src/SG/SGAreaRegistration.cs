/*
 * Registers the SG area, so URLs of the form SG/{controller}/{action}/{id} reach its controllers
 * with action defaulting to Index; for example SG/Rol/Bandeja runs RolController.Bandeja.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.SG
{
    public class SGAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "SG";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "SG_default",
                "SG/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
