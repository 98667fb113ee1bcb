/*
 * Registers the CG MVC area under the name "CG" with one route, CG/{controller}/{action}/{id},
 * where action defaults to Index and id may be omitted.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.CG
{
    public class CGAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "CG";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "CG_default",
                "CG/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
