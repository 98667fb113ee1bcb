/*
 * Registers the CT area so that URLs shaped CT/{controller}/{action}/{id} reach its controllers,
 * with the action defaulting to Index and the id optional.
 */
using System.Web.Mvc;

namespace belriVex.Web.Areas.CT
{
    public class CTAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "CT";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "CT_default",
                "CT/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
