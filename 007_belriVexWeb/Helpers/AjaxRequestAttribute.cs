using System.Reflection;
using System.Web.Mvc;

namespace belriVex.Helpers
{
    /// <summary>
    /// Lets an action answer only requests made from the page's scripts (X-Requested-With).
    /// </summary>
    public class AjaxRequestAttribute : ActionMethodSelectorAttribute
    {
        public override bool IsValidForRequest(ControllerContext controllerContext, MethodInfo methodInfo)
        {
            return controllerContext.HttpContext.Request.IsAjaxRequest();
        }
    }
}
