/*
 * Maps OP/{controller}/{action}/{id}, defaulting the action to Index with an optional id; a URL
 * without a controller segment falls through to other routes.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.OP
{
    public class OPAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "OP";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "OP_default",
                "OP/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
