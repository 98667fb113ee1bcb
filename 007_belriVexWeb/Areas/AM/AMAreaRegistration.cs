/*
 * Maps AM/{controller}/{action}/{id} with Index as the default action and an optional id; with no
 * default controller, a bare "AM" URL doesn't match.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.AM
{
    public class AMAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "AM";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "AM_default",
                "AM/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
