using System.Web.Mvc;

namespace belriVex.Helpers
{
    public static class UrlHelperExtensions
    {
        /// <summary>
        /// The action's URL with scheme and host, for links that leave the page (image sources, bar codes).
        /// </summary>
        public static string AbsoluteAction(this UrlHelper url, string actionName, string controllerName, object routeValues)
        {
            return url.Action(actionName, controllerName, routeValues, url.RequestContext.HttpContext.Request.Url.Scheme);
        }
    }
}
