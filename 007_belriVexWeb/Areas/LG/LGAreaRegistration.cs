/*
 * Maps LG/{controller}/{action}/{id}, defaulting the action to Index and leaving id optional; a
 * URL must name a controller to match.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.LG
{
    public class LGAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "LG";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "LG_default",
                "LG/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
