/*
 * Registers the EC MVC area with one route, EC/{controller}/{action}/{id}, where action defaults
 * to Index and id is optional. For example, EC/Campania/Bandeja reaches
 * CampaniaController.Bandeja.
 */
using System;
using System.Web;
using System.Web.Mvc;
using NPOI.SS.Formula.Functions;

namespace belriVex.Web.Areas.EC
{
    public class ECAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "EC";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "EC_default",
                "EC/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
