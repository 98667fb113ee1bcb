/*
 * Shows the login form and checks posted credentials through IUserManager. On success it issues a
 * forms-authentication cookie and redirects. LogOff removes the cookie and ends the session.
 */
using belriVex.Service;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Security;

namespace belriVex.Web.Controllers
{
    /// <summary>
    /// Signs users in and out; the credentials are checked by IUserManager.
    /// </summary>
    public class AccountController : Controller
    {
        private readonly IUserManager userManager;

        public AccountController(IUserManager userManager)
        {
            this.userManager = userManager;
        }

        [HttpGet]
        [AllowAnonymous]
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Login(string userName, string password, string returnUrl)
        {
            // A blank user name or empty password skips the lookup and fails like wrong
            // credentials; only the user name is trimmed.
            var user = string.IsNullOrWhiteSpace(userName) || string.IsNullOrEmpty(password)
                ? null
                : await userManager.FindAsync(userName.Trim(), password);
            if (user == null)
            {
                ViewBag.ReturnUrl = returnUrl;
                ViewBag.Message = "Usuario o contraseña incorrectos.";
                return View();
            }
            // Clearing first leaves nothing from the session before sign-in for the new user.
            Session.Clear();
            // false makes the cookie non-persistent, so it ends with the browser session.
            FormsAuthentication.SetAuthCookie(user.UserName, false);
            // Only a local returnUrl is followed; a null or external one goes to the application
            // root.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Content("~/"));
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult LogOff()
        {
            FormsAuthentication.SignOut();
            Session.Abandon();
            return RedirectToAction("Login");
        }
    }
}
