/*
 * Renders an ASP.NET MVC Razor view to a string using the caller's controller context, so a view's
 * HTML can be produced without writing it to the response.
 */
using System.IO;
using System.Text;
using System.Web.Mvc;

namespace belriVex.Services
{
    public class CustomRazorEngine: ICustomRazorEngine
    {

        public string GenerateHtmlView(ControllerContext context, object model = null, string viewName = null)
        {
            // With no view name given, the current route's action name picks the view.
            if (viewName == null)
                viewName = context.RouteData.GetRequiredString("action");

            // Sets the model on the controller's own ViewData, so the controller keeps this model
            // after the call.
            context.Controller.ViewData.Model = model;
            return RenderRazorView(context, viewName);
        }


        public CustomRazorEngine()
        {

        }

        private string RenderRazorView(ControllerContext context, string viewName)
        {
            // The null argument asks for no master layout.
            var viewResult = ViewEngines.Engines.FindView(context, viewName, null);

            var sb = new StringBuilder();

            using (var sw = new StringWriter(sb))
            {
                var viewContext = new ViewContext(context,
                                                  viewResult.View,
                                                  context.Controller.ViewData,
                                                  context.Controller.TempData,
                                                  sw);

                // The view writes into the StringWriter, which fills sb, and sb still holds the
                // text after the writer is disposed.
                viewResult.View.Render(viewContext, sw);
            }

            return sb.ToString();

        }
    }
}
