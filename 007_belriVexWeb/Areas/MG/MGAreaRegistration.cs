/*
 * Maps MG/{controller}/{action}/{id}, with Index as the default action and an optional id; since
 * no controller default is given, "MG" alone doesn't match.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.MG
{
    public class MGAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "MG";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "MG_default",
                "MG/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
