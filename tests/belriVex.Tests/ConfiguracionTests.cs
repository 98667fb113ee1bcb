/*
 * Drives the CG controllers directly: it creates roles, assigns users, grants and revokes menu
 * options, edits options and lists operations. It also reads the navigation menu through logged-in
 * sessions for several users. Every helper call builds a new controller, and each Programa.Json
 * call turns an action result into JSON for the assertions.
 */
using System.Linq;
using System.Threading.Tasks;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Web.Areas.CG.Controllers;
using belriVex.Web.Controllers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// The CG screens' jobs (roles, their users and menu options, operations, menu options) and the
    /// navigation menu each user gets.
    /// </summary>
    public class ConfiguracionTests
    {
        private static JsonHeader Cabecera(string editAction, object header)
        {
            // Serializes the anonymous header into the JSON text the Header field carries.
            return new JsonHeader { EditAction = editAction, Header = JObject.FromObject(header).ToString() };
        }

        // One controller (and one data context) per request, as the application resolves them.
        private static RolUsuarioController Roles() { return Programa.Controlador<RolUsuarioController>(); }
        private static OpcionesController Opciones() { return Programa.Controlador<OpcionesController>(); }

        private static int RolId(string codigo)
        {
            // Finds the role by code in the role list. Single throws if no role has the code, or
            // if more than one does.
            return (int)Programa.Json(Roles().ListarRol())["data"].Single(d => (string)d["Rol"]["Codigo"] == codigo)["Rol"]["RolId"];
        }

        [Fact]
        public void ARoleIsCreatedGivenAUserAndGrantedMenuOptionsThatCanBeTakenBack()
        {
            var rol = Programa.Json(Roles().CreateRol(Cabecera("1", new { Codigo = "T9R", Nombre = "ROL T9" })));
            Assert.True((bool)rol["success"], (string)rol["message"]);
            var rolId = RolId("T9R");

            // User "1" is the one the next assertion sees listed as admin.
            Assert.True((bool)Programa.Json(Roles().CreateRolUsuario(Cabecera("1", new { UsuarioId = "1", RolId = rolId })))["success"]);
            Assert.Contains(Programa.Json(Roles().ListarRolUsuario())["data"], d => (string)d["RolUsuario"]["Codigo"] == "T9R" && (string)d["RolUsuario"]["UserName"] == "admin");

            // One option as a number, several as a list.
            Assert.True((bool)Programa.Json(Roles().CreateRolOpcion(Cabecera("1", new { RolId = rolId, MenuId = "59" })))["success"]);
            Assert.True((bool)Programa.Json(Roles().CreateRolOpcion(Cabecera("1", new { RolId = rolId, MenuId = new[] { 60, 61 } })))["success"]);
            // Keeps only the tree nodes whose text reads as a number above zero, which are the
            // granted options.
            var arbol = Programa.Json(Roles().ListRolMenu(rolId.ToString()))["data"].Where(n => (int)n["text"] > 0).ToList();
            Assert.Equal(new[] { 59, 60, 61 }, arbol.Select(n => (int)n["urn"]).OrderBy(x => x));
            // Every granted option gets read access, with Lectura "1".
            Assert.All(arbol, n => Assert.Equal("1", (string)n["Lectura"]));
            // Option 60 sits at level 2 of the tree.
            Assert.Equal(2, (int)arbol.Single(n => (int)n["urn"] == 60)["level"]);

            var opciones = Programa.Json(Roles().ListarRolOpcion(rolId.ToString()))["data"];
            Assert.Equal(3, opciones.Count());
            // Removing one of the three grants by its RolMenuId must leave two.
            Roles().DeleteRolItem((int)opciones.First()["RolMenu"]["RolMenuId"]);
            Assert.Equal(2, Programa.Json(Roles().ListarRolOpcion(rolId.ToString()))["data"].Count());
        }

        [Fact]
        public void AnOptionWithoutMenuIdIsRefusedWithAMessage()
        {
            // A grant posted with no MenuId must fail and carry a message.
            var r = Programa.Json(Roles().CreateRolOpcion(Cabecera("1", new { RolId = 3 })));
            Assert.False((bool)r["success"]);
            Assert.False(string.IsNullOrEmpty((string)r["message"]));
        }

        [Fact]
        public void MenuOptionsAreCreatedAndEditedInPlace()
        {
            Opciones().Create(Cabecera("1", new { Nombre = "OPCION T9", Area = "OP", Url = "Reporte/Bandeja", RutaImagen = "", Orden = "30" }));
            // The name filter also matches the edited name, and Single requires exactly one match.
            // The row's element [1] holds the option's fields.
            var opcion = Programa.Json(Opciones().ListarBandeja(null, "OPCION T9", null, null))["aaInformation"].Single()[1];
            // EditAction "2" with the same menuId updates the option rather than adding one, which
            // the equal ids below prove.
            Opciones().Create(Cabecera("2", new { MenuId = (int)opcion["menuId"], Nombre = "OPCION T9 EDITADA", Area = "OP", Url = "Reporte/Bandeja", RutaImagen = "", Orden = "31" }));
            var editada = Programa.Json(Opciones().ListarBandeja(null, "OPCION T9", null, null))["aaInformation"].Single()[1];
            Assert.Equal((int)opcion["menuId"], (int)editada["menuId"]);
            Assert.Equal("OPCION T9 EDITADA", (string)editada["nombre"]);
            Assert.Equal(31, (int)editada["orden"]);
        }

        [Fact]
        public void OperationsAreListedByNameAndTheirFormOpens()
        {
            var c = Programa.Controlador<OperacionController>();
            // Filtering by "EMITIR" must return exactly one operation, with module 901.
            var fila = Programa.Json(c.ListarBandeja("EMITIR"))["aaInformation"].Single();
            Assert.Equal(901, (int)fila[1]["modulo"]);
            Assert.IsType<OperacionDTO>(Assert.IsType<System.Web.Mvc.PartialViewResult>(c.Create()).Model);
        }

        [Fact]
        public async Task TheMenuIsEveryActiveOptionForSysMasterAndTheRoleOptionsUnderTheirParentsForOthers()
        {
            // The admin's menu must include Configuración.
            var admin = await (await Sesion.Ingresar()).Json("Menu/GetMenu");
            Assert.Contains(admin, n => (string)n["Text"] == "Configuración");

            var vendedor = await (await Sesion.Ingresar("vendedor", "vendedor")).Json("Menu/GetMenu");
            // The order of the top nodes is checked, as well as their names.
            Assert.Equal(new[] { "Maestros", "Operaciones", "Caja" }, vendedor.Select(n => (string)n["Text"]));
            var operaciones = vendedor.Single(n => (string)n["Text"] == "Operaciones")["Nodes"];
            Assert.Equal(new[] { "/OP/VentaRapida/Bandeja", "/OP/BoletaVenta/Bandeja", "/OP/NotaVenta/Bandeja" }, operaciones.Select(n => (string)n["Url"]));

            // The cashier the README offers for petty cash opens the Caja screens.
            var cajero = await (await Sesion.Ingresar("cajero", "cajero")).Json("Menu/GetMenu");
            // The cashier sees exactly three Caja screens.
            Assert.Equal(3, cajero.Single(n => (string)n["Text"] == "Caja")["Nodes"].Count());
        }
    }
}
