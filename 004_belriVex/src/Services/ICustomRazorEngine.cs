/*
 * Renders a view to an HTML string from an MVC controller context, with an optional model and view
 * name.
 */
using System.Web.Mvc;

namespace belriVex.Services
{
    public interface ICustomRazorEngine
    {
        string GenerateHtmlView(ControllerContext context, object model = null, string viewName = null);
    }
}
