/*
 * Registers the CJA MVC area with one route, CJA/{controller}/{action}/{id}, where the action
 * defaults to Index and id may be left out.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CJA
{
    public class CJAAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "CJA";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "CJA_default",
                "CJA/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
