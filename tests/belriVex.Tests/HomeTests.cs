using System.Web.Mvc;
using belriVex.Controllers;
using belriVex.Transport;
using Xunit;

namespace belriVex.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomeShowsThePettyCashClosedForANewUser()
        {
            var home = Programa.Controlador<HomeController>();
            var vista = Assert.IsType<ViewResult>(home.Index());
            Assert.Equal("0", Assert.IsType<HomeViewModel>(vista.Model).Aperturado);
        }
    }
}
