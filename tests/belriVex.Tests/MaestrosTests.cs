/*
 * Exercises the master-data controllers for categories, goods, payment methods, drivers, modules
 * and roles, with a fresh controller for each call. Saves go through Create-style actions with a
 * JSON header whose EditAction is "1" to create or "2" to edit. Results are found again through
 * the listing actions, either by matching cell text with Fila or by description with BuscarBien.
 * Grid cells are read by position, so the indexes below follow each listing's column order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using belriVex.Controllers;
using belriVex.Helpers;
using belriVex.Transport;
using belriVex.Web.Areas.MG.Controllers;
using belriVex.Web.Areas.RHH.Controllers;
using belriVex.Web.Areas.SG.Controllers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// The MG, RHH and SG screens' jobs through their controllers: goods and services, categories,
    /// payment methods, drivers, modules and roles.
    /// </summary>
    public class MaestrosTests
    {
        // One controller (and one data context) per request, as the application resolves them.
        private static CategoriaController Categorias() { return Programa.Controlador<CategoriaController>(); }
        private static BienServicioController Bienes() { return Programa.Controlador<BienServicioController>(); }
        private static FormaPagoController Formas() { return Programa.Controlador<FormaPagoController>(); }
        private static ConductorController Conductores() { return Programa.Controlador<ConductorController>(); }

        private static JsonHeader Cabecera(string editAction, object header)
        {
            // Only the fields a test gives are posted. Unlike the logistics helper, this one adds
            // no defaults.
            return new JsonHeader { EditAction = editAction, Header = JObject.FromObject(header).ToString() };
        }

        /// <summary>The first row of a rows[].cell grid whose cells contain the text.</summary>
        private static JArray Fila(ActionResult lista, string texto)
        {
            // A cell may be an array or an object. An object's property values are taken in order,
            // so indexes work the same either way. The method returns null when no row has a cell
            // equal to texto, which lets a test check that something is absent.
            return Programa.Json(lista)["rows"].Select(r => r["cell"] as JArray ?? new JArray(((JObject)r["cell"]).PropertyValues()))
                .FirstOrDefault(c => c.Any(v => (string)v == texto));
        }

        [Fact]
        public void CategoriesSubcategoriesAndDetailsAreCreatedEditedAndListedActive()
        {
            Categorias().Create(Cabecera("1", new { Codigo = "T9C", Nombre = "CATEGORIA T9" }));
            var categoria = Fila(Categorias().ListarBandeja(), "CATEGORIA T9");
            // Column 3 is the state, and a new category is active, "A". Column 0 is its id.
            Assert.Equal("A", (string)categoria[3]);
            var categoriaId = (int)categoria[0];
            Categorias().Create(Cabecera("2", new { CategoriaId = categoriaId, Codigo = "T9C", Nombre = "CATEGORIA T9 EDITADA" }));
            Assert.NotNull(Fila(Categorias().ListarBandeja(), "CATEGORIA T9 EDITADA"));

            Categorias().SubCategoriaCreate(Cabecera("1", new { CategoriaId = categoriaId, Nombre = "SUB T9" }));
            var sub = Fila(Categorias().ListarSubCategoria(categoriaId.ToString()), "SUB T9");
            // A subcategory row carries its category's name in column 2, and that name is already
            // the edited one.
            Assert.Equal("CATEGORIA T9 EDITADA", (string)sub[2]);
            Categorias().DetCategoriaCreate(Cabecera("1", new { SubCategoriaId = (int)sub[0], Nombre = "DETALLE T9" }));
            var detalle = Fila(Categorias().ListarDetCategoria(categoriaId.ToString(), null), "DETALLE T9");
            Assert.Equal("SUB T9", (string)detalle[3]);
            // The edit form for a detail gives back the category id, reached through the detail's
            // subcategory.
            var edicion = Assert.IsType<PartialViewResult>(Categorias().DetCategoriaEdit("2", detalle[0].ToString()));
            Assert.Equal(categoriaId, Assert.IsType<DetalleCategoriaDTO>(edicion.Model).CategoriaId);
        }

        [Fact]
        public void ACategoryInUseIsNotDeletedAndASubcategoryNeedsItsCategory()
        {
            Categorias().Create(Cabecera("1", new { Codigo = "T9D", Nombre = "CATEGORIA T9 EN USO" }));
            var categoriaId = (int)Fila(Categorias().ListarBandeja(), "CATEGORIA T9 EN USO")[0];
            Categorias().SubCategoriaCreate(Cabecera("1", new { CategoriaId = categoriaId, Nombre = "SUB T9 EN USO" }));

            // A category that still has a subcategory refuses deletion and stays listed.
            Assert.False((bool)Programa.Json(Categorias().DeleteCatItem(categoriaId))["success"]);
            Assert.NotNull(Fila(Categorias().ListarBandeja(), "CATEGORIA T9 EN USO"));
            // An empty CategoriaId is not answered with a message. Parsing it throws
            // FormatException out of the action.
            Assert.Throws<FormatException>(() => Categorias().SubCategoriaCreate(Cabecera("1", new { CategoriaId = "", Nombre = "SIN CATEGORIA" })));

            var subId = (int)Fila(Categorias().ListarSubCategoria(categoriaId.ToString()), "SUB T9 EN USO")[0];
            // Once the subcategory is gone, the category can be deleted, which also clears the
            // test's data.
            Assert.True((bool)Programa.Json(Categorias().DeleteSubItem(subId))["success"]);
            Assert.True((bool)Programa.Json(Categorias().DeleteCatItem(categoriaId))["success"]);
        }

        /// <summary>
        /// Builds a goods header with every field the screen posts. Passing id 0 with EditAction
        /// "1" creates a good. The unidad argument lets a test blank the unit of measure.
        /// </summary>
        internal static object Bien(int id, string descripcion, string unidad = "1")
        {
            return new
            {
                BienServicioId = id, Codigo = "", CodigoComercial = "T9", Descripcion = descripcion, NombreCorto = "",
                CategoriaId = "1", TipoExistenciaId = "", TipoBienId = "", LineaId = "", MarcaId = "1", MonedaId = "1",
                UnidadMedidaId = unidad, ClienteId = "", PrecioUnitario = "1.5", PrecioVenta = "2.5", StockMinimo = "1",
                StockMaximo = "10", PesoNeto = "0", PesoBruto = "0", Procedencia = "", Observacion = "", TipoAfectacion = "20"
            };
        }

        private static JToken BuscarBien(string descripcion)
        {
            // Reads DT_RowData from the aaData result. SingleOrDefault gives null when nothing
            // matches and throws on two matches, so descriptions used here must be unique.
            return Programa.Json(Bienes().ListarBandeja(descripcion, null, null, null))["aaData"].Select(f => f["DT_RowData"]).SingleOrDefault();
        }

        [Fact]
        public async Task GoodsAreCreatedWithTheirOwnCodeEditedAndTheirPricesListed()
        {
            var nuevo = Programa.Json(Bienes().Create(Cabecera("1", Bien(0, "PRODUCTO T9 NUEVO"))));
            Assert.True((bool)nuevo["success"], (string)nuevo["message"]);
            var fila = BuscarBien("PRODUCTO T9 NUEVO");
            // Create fills in Codigo when none is sent, and unit 1 is listed as UND.
            Assert.False(string.IsNullOrEmpty((string)fila["Codigo"]));
            Assert.Equal("UND", (string)fila["UnidadMedidaDTO"]);

            var id = (int)fila["_BienServicioId"];
            var edicion = Assert.IsType<PartialViewResult>(await Bienes().Create("2", id.ToString()));
            Assert.Equal("PRODUCTO T9 NUEVO", Assert.IsType<BienServicioDTO>(edicion.Model).Descripcion);
            // The edit form shows TipoImpuestoId 2, a field that the posted header never sets.
            Assert.Equal(2, Assert.IsType<BienServicioDTO>(edicion.Model).TipoImpuestoId);
            Assert.True((bool)Programa.Json(Bienes().Create(Cabecera("2", Bien(id, "PRODUCTO T9 EDITADO"))))["success"]);
            Assert.Equal(id, (int)BuscarBien("PRODUCTO T9 EDITADO")["_BienServicioId"]);
            // A newly created good has no prices.
            Assert.Equal(0, (int)Programa.Json(Bienes().ListarPrecios(id.ToString()))["iTotalDisplayRecords"]);
        }

        [Fact]
        public async Task AGoodsAccountIsLookedUpAndReopensByCodeAndName()
        {
            // The account search for CAJA must return id 1402, labelled 1011-CAJA. Saving the good
            // with that id makes the edit form's account list hold just that one entry.
            Assert.Contains(Programa.Json(Bienes().GetPlanContable("CAJA"))["data"], c => (int)c["Id"] == 1402 && (string)c["Text"] == "1011-CAJA");
            var bien = JObject.FromObject(Bien(0, "PRODUCTO T9 CON CUENTA"));
            bien["PlanContableId"] = "1402";
            Assert.True((bool)Programa.Json(Bienes().Create(Cabecera("1", bien)))["success"]);
            var edicion = Assert.IsType<PartialViewResult>(await Bienes().Create("2", BuscarBien("PRODUCTO T9 CON CUENTA")["_BienServicioId"].ToString()));
            Assert.Equal("1011-CAJA", ((System.Collections.Generic.List<SelectListItem>)edicion.ViewBag.ListaPlanConta).Single().Text);
        }

        [Fact]
        public void AGoodWithoutUnitOfMeasureIsRefusedWithAMessage()
        {
            // An empty unit makes Create report failure, and no good is saved.
            var r = Programa.Json(Bienes().Create(Cabecera("1", Bien(0, "PRODUCTO T9 SIN UNIDAD", unidad: ""))));
            Assert.False((bool)r["success"]);
            Assert.Null(BuscarBien("PRODUCTO T9 SIN UNIDAD"));
        }

        [Fact]
        public void PaymentMethodsAreCreatedEditedAndDisabledOutOfTheSalesDropdown()
        {
            Formas().Create(Cabecera("1", new { Codigo = "T91", Nombre = "PAGO T9", Descripcion = "PRUEBA", TipoPeriodo = "D", Tipo = "R" }));
            var id = (int)Fila(Formas().ListarBandeja("T91", null), "PAGO T9")[0];
            Formas().Create(Cabecera("2", new { FormaPagoId = id, Codigo = "T91", Nombre = "PAGO T9 EDITADO", Descripcion = "PRUEBA", TipoPeriodo = "D", Tipo = "R" }));
            var fila = Fila(Formas().ListarBandeja("T91", null), "PAGO T9 EDITADO");
            // Column 3 is the description, and column 7 is the state, "A" while the method is
            // enabled.
            Assert.Equal("PRUEBA", (string)fila[3]);
            Assert.Equal("A", (string)fila[7]);
            // Sending Periodo 30 on an edit shows it in column 4.
            Formas().Create(Cabecera("2", new { FormaPagoId = id, Codigo = "T91", Nombre = "PAGO T9 EDITADO", Descripcion = "PRUEBA", Periodo = "30", TipoPeriodo = "D", Tipo = "R" }));
            Assert.Equal("30", (string)Fila(Formas().ListarBandeja("T91", null), "PAGO T9 EDITADO")[4]);

            // Checks whether the payment list that HomeController serves still offers this method.
            Func<bool> ofrecida = () => Programa.Json(Programa.Controlador<HomeController>().ListarFomaPago())["data"].Any(o => (string)o["Text"] == "PAGO T9 EDITADO");
            Assert.True(ofrecida());
            // Habilitar toggles the method. The first call sets the state to I, blanks column 6
            // and drops the method from that list. The second call brings it back.
            Formas().Habilitar(id.ToString());
            fila = Fila(Formas().ListarBandeja("T91", null), "PAGO T9 EDITADO");
            Assert.Equal("I", (string)fila[7]);
            Assert.Equal("", (string)fila[6]);
            Assert.False(ofrecida());
            Formas().Habilitar(id.ToString());
            Assert.True(ofrecida());
        }

        [Fact]
        public void DriversAreCreatedInCapitalsAndEdited()
        {
            // The name is saved in capitals whatever case is posted, and the document number finds
            // the row again.
            Conductores().Create(Cabecera("1", new { NumeroDocumento = "T9000001", Nombre = "chofer t9", NumeroLicencia = "Q1", Telefono = "999" }));
            var fila = Fila(Conductores().ListarBandeja(null, null), "T9000001");
            Assert.Equal("CHOFER T9", (string)fila[2]);
            Conductores().Create(Cabecera("2", new { ConductorId = (int)fila[0], NumeroDocumento = "T9000001", Nombre = "chofer t9 editado", NumeroLicencia = "Q2", Telefono = "999" }));
            // Reopening the form for an edit gives the saved, capitalised name, with EditAction
            // "2" on the model.
            var edicion = Assert.IsType<PartialViewResult>(Conductores().Create("2", fila[0].ToString()));
            var conductor = Assert.IsType<ConductorDTO>(edicion.Model);
            Assert.Equal("CHOFER T9 EDITADO", conductor.Nombre);
            Assert.Equal("2", conductor.EditAction);
        }

        [Fact]
        public void ModulesAndRolesAreListedByTheirFiltersAndTheirFormsOpen()
        {
            var modulos = Programa.Controlador<ModuloController>();
            // The module filter VENTAS lists exactly one row, and that row's id opens the edit
            // form.
            var lista = Programa.Json(modulos.ListarBandeja("VENTAS", null))["rows"];
            Assert.Equal("VENTAS", (string)lista.Single()["cell"]["Nombre"]);
            var forma = Assert.IsType<PartialViewResult>(modulos.Create("2", (string)lista.Single()["cell"]["ModuloId"]));
            Assert.Equal("VENTAS", Assert.IsType<ModuloDTO>(forma.Model).Nombre);

            var roles = Programa.Controlador<RolController>();
            // The role filter VEN matches only VENDEDOR. Create with no arguments returns a form
            // whose model is a RolDTO.
            Assert.Equal("VENDEDOR", (string)Programa.Json(roles.ListarBandeja(null, "VEN"))["rows"].Single()["cell"]["Nombre"]);
            Assert.IsType<RolDTO>(Assert.IsType<PartialViewResult>(roles.Create()).Model);
        }
    }
}
