using System.Web.Mvc;

namespace belriVex.Helpers
{
    /// <summary>
    /// Requires a signed-in user; a request from the page's scripts gets 401 instead of the
    /// sign-in page, so the script can send the browser there.
    /// </summary>
    public class CustomAuthorizeAttribute : AuthorizeAttribute
    {
        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if (filterContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new HttpStatusCodeResult(401);
                return;
            }
            base.HandleUnauthorizedRequest(filterContext);
        }
    }
}
