/*
 * Serves the partial views and JSON behind role administration: the role list, user-to-role
 * assignments and the menus each role may open. Reads build a dictionary of filters, call one of
 * the injected services and wrap the rows in a draw/recordsTotal/recordsFiltered/data envelope
 * numbered from 1. Saves receive a JsonHeader whose Header is a JSON object of form fields, and
 * whose EditAction picks insert ("1") or update. Menus are linked by MenuPadreId: GetMenu nests
 * them into a tree, while ListRolMenu flattens them parent-first, gives each a depth and
 * left-joins the role's permissions onto them.
 */
using belriVex.Common;
using belriVex.Helpers;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Web.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace belriVex.Web.Areas.CG.Controllers
{
    public class RolUsuarioController : Controller
    {
        /// <summary>
        /// The services are set once in the constructor and never reassigned, so the controller
        /// keeps no per-request state of its own.
        /// </summary>
        IUsuarioService usuarioService;        
        IRolUsuarioService rolUsuarioService;
        IRolService rolService;
        IRolMenuService rolMenuService;
        IMenuService menuService;

        /// <summary>
        /// All five services come from the dependency resolver; the controller builds none of them.
        /// </summary>
        public RolUsuarioController(IRolUsuarioService rolUsuarioService, IRolService rolService, IRolMenuService rolMenuService, IMenuService menuService, IUsuarioService usuarioService)
        {
            this.rolUsuarioService = rolUsuarioService;
            this.rolService = rolService;
            this.rolMenuService = rolMenuService;
            this.menuService = menuService;
            this.usuarioService = usuarioService;
        }

        /// <summary>
        /// Fills ViewBag.LstRoles with every role, since the dictionary carries no filters, valued
        /// by RolId and shown by Nombre, for the tray's dropdown.
        /// </summary>
        public ActionResult Bandeja()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();            
            List<RolDTO> ltsRol = rolService.ListarRol(dictionary);
            ViewBag.LstRoles = ltsRol.ToSelectListItem(
                x => x.RolId.ToString(),
                y => y.Nombre,
               SelectListFirstElementType.Text,
               string.Empty);
            return PartialView();
        }

        [HttpPost] 
        public ActionResult ListarBandeja()
        {
            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();                
                List<RolDTO> ltsRol = rolService.ListarRol(dictionary);
                // The query is deferred, so Index++ runs only when the JSON serializer walks data;
                // three roles come out numbered 1, 2, 3.
                var Index = 1;
                var query = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = ltsRol.Count,
                    data = from f in ltsRol.AsEnumerable()
                           select new
                           {
                               Index = Index++,
                               Rol = new { f.RolId, f.Codigo, f.Nombre }
                           }
                };

                return Json(query, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) { throw ex; }

        }

        /// <summary>
        /// Builds the same envelope as ListarBandeja, but gets its rows from SearchFor with no
        /// filters and an empty string.
        /// </summary>
        [HttpPost]
        public ActionResult ListarRol()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {                
                List<RolDTO> ltsRol = rolService.SearchFor(dictionary, String.Empty);
                var Index = 1;
                var query = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = ltsRol.Count,
                    data = from f in ltsRol.AsEnumerable()
                           select new
                           {
                               Index = Index++,
                               Rol = new { f.RolId, f.Codigo, f.Nombre }
                           }
                };

                return Json(query);
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Lists only assignments with estado "A"; each row must carry UsuarioDTO, its PersonalDTO
        /// and RolDTO, because the projection reads through all three.
        /// </summary>
        [HttpPost]
        public ActionResult ListarRolUsuario()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                dictionary.Add("estado", "A");
                List<UsuarioRolDTO> ltsRolUsuario = rolUsuarioService.ListarRolUsuario(dictionary);
                var Index = 1;
                var query = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = ltsRolUsuario.Count,
                    data = from f in ltsRolUsuario.AsEnumerable()
                           select new
                           {
                               // NombreCompleto joins Nombres and Apellidos with one space, so
                               // "Ana" and "Ruiz" give "Ana Ruiz".
                               Index = Index++,
                               RolUsuario = new
                               {
                                   f.UsuarioId,
                                   f.UsuarioDTO.UserName,
                                   NombreCompleto = f.UsuarioDTO.PersonalDTO.Nombres + " " + f.UsuarioDTO.PersonalDTO.Apellidos,
                                   f.RolDTO.Codigo,
                                   f.RolDTO.Nombre
                               }
                           }
                };

                return Json(query);
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// The role filter is optional: a null or empty rolId adds no key, so the service gets an
        /// empty dictionary.
        /// </summary>
        [HttpPost]
        public ActionResult ListarRolOpcion(string rolId)
        {
            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(rolId))
                {
                    dictionary.Add("rolId", rolId);
                }
                // Count() and the data projection each enumerate ltsRolMenu, so the sequence is
                // walked twice.
                IEnumerable<RolMenuDTO> ltsRolMenu = rolMenuService.ListarRolMenu(dictionary);
                var Index = 1;
                var query = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = ltsRolMenu.Count(),
                    data = from f in ltsRolMenu.AsEnumerable()
                           select new
                           {
                               Index = Index++,
                               RolMenu = new
                               {
                                   f.RolMenuId,
                                   RolCodigo = f.RolDTO.Codigo,
                                   RolNombre = f.RolDTO.Nombre,
                                   MenuNombre = f.MenuDTO.Nombre,
                                   f.MenuDTO.Area,
                                   f.MenuDTO.Orden
                               }
                           }
                };

                return Json(query, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hands the form a blank RolDTO, so the role editor opens with no values set.
        /// </summary>
        [HttpGet]
        public ActionResult RolEdit()
        {
            RolDTO rol = new RolDTO();

            return PartialView(rol);
        }

        /// <summary>
        /// The one dictionary holding estado "A" is passed to both the user lookup and the role
        /// SearchFor call.
        /// </summary>
        [HttpGet]
        public ActionResult RolUserEdit()
        {
            UsuarioRolDTO rolUsuario = new UsuarioRolDTO();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("estado", "A");
            IEnumerable<UsuarioDTO> ltsUsuario = usuarioService.ListarUsuario(dictionary);
            ViewBag.LstUsuario = ltsUsuario.ToSelectListItem(
                x => x.UsuarioId.ToString(),
                y => y.UserName,
               SelectListFirstElementType.Text,
               string.Empty);

            List<RolDTO> ltsRol = rolService.SearchFor(dictionary, String.Empty);
            ViewBag.LstRol = ltsRol.ToSelectListItem(
                x => x.RolId.ToString(),
                y => y.Nombre,
               SelectListFirstElementType.Text,
               string.Empty);
            return PartialView(rolUsuario);
        }

        /// <summary>
        /// Roles and menus both come from the empty dictionary; menus are sorted by Orden first, so
        /// the dropdown follows menu order.
        /// </summary>
        [HttpGet]
        public ActionResult RolOpcionEdit()
        {
            RolMenuDTO rolMenu = new RolMenuDTO();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            IEnumerable<RolDTO> ltsRol = rolService.ListarRol(dictionary);
            ViewBag.LstRol = ltsRol.ToSelectListItem(
                x => x.RolId.ToString(),
                y => y.Nombre,
               SelectListFirstElementType.Text,
               string.Empty);

            IEnumerable<MenuDTO> ltsMenu = menuService.ListarMenu(dictionary).OrderBy(a =>a.Orden).ToList();
            ViewBag.LstMenu = ltsMenu.ToSelectListItem(
                x => x.MenuId.ToString(),
                y => y.Nombre,
               SelectListFirstElementType.Text,
               string.Empty);
            return PartialView(rolMenu);
        }

        /// <summary>
        /// Takes every menu, sorts it by Orden and nests it from the roots (MenuPadreId null) down;
        /// the tree goes back in result.data.
        /// </summary>
        [HttpPost]
        public JsonResult GetMenu()
        {
            JsonResultMessage result = new JsonResultMessage();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            IEnumerable<MenuDTO> ltsMenu = menuService.ListarMenu(dictionary);            
            List<MenuTree> ltsTree = ObtenerArbol(ltsMenu.Distinct().OrderBy(x => x.Orden).ToList(), null);            
            result.data = ltsTree;
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Each call scans the whole list for items whose MenuPadreId equals parent, then recurses
        /// on each match's MenuId. Menus 1 (no parent), 2 and 3 (parent 1) give one node 1 whose
        /// children are 2 and 3, sorted by order. The parent links must form a tree for the
        /// recursion to end.
        /// </summary>
        public List<MenuTree> ObtenerArbol(List<MenuDTO> list, int? parent)
        {
            return list.Where(x => x.MenuPadreId == parent).Select(x => new MenuTree() { id = Convert.ToInt32(x.MenuId), text = x.Nombre, children = ObtenerArbol(list, x.MenuId), order = x.Orden }).OrderBy(x => x.order).ToList();            
        }

        /// <summary>
        /// EditAction "2" reads RolId for an update; "1" inserts, and any other value goes to
        /// Update. Codigo and Nombre must be in the header: a missing key throws
        /// KeyNotFoundException, which is caught and returned with success false and its message.
        /// Estado is always set to ACTIVO.
        /// </summary>
        [HttpPost]
        public ActionResult CreateRol(JsonHeader collection)
        {
            Dictionary<string, string> dictionary = belriVex.Common.WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage result = new JsonResultMessage();
            RolDTO rolDTO = new RolDTO();
            try
            {                
                if (collection.EditAction == "2")
                    rolDTO.RolId = Convert.ToInt32(dictionary["RolId"]);                                               
                rolDTO.Codigo = Convert.ToString(dictionary["Codigo"]);
                rolDTO.Nombre = dictionary["Nombre"].ToString();
                
                rolDTO.Estado = belriVex.Common.EstadoConstante.ACTIVO; 
                if (collection.EditAction == "1")
                    rolService.Create(rolDTO);
                else
                    rolService.Update(rolDTO);
                result.message = "Rol grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// UsuarioId and RolId must both be present and numeric; a missing or non-numeric value
        /// throws, and the catch returns it as a failed result.
        /// </summary>
        [HttpPost]
        public ActionResult CreateRolUsuario(JsonHeader collection)
        {
            Dictionary<string, string> dictionary = belriVex.Common.WebHelper.JsonToDictionary(collection.Header);
            JsonResultMessage result = new JsonResultMessage();
            UsuarioRolDTO rolUsuarioDTO = new UsuarioRolDTO();
            try
            {
                rolUsuarioDTO.UsuarioId = Convert.ToInt32(dictionary["UsuarioId"]);
                rolUsuarioDTO.RolId = Convert.ToInt32(dictionary["RolId"]);

                if (collection.EditAction == "1")
                    rolUsuarioService.Create(rolUsuarioDTO);
                else
                    rolUsuarioService.Update(rolUsuarioDTO);
                result.message = "Rol grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// Only EditAction "1" writes anything; other values skip the insert but still return the
        /// saved message.
        /// </summary>
        [HttpPost]
        public ActionResult CreateRolOpcion(JsonHeader collection)
        {
            JsonResultMessage result = new JsonResultMessage();            
            try
            {
                var RolId = Convert.ToInt32(JObject.Parse(collection.Header)["RolId"]);
                // MenuId may be a single number or an array, and ToString renders an array as
                // indented JSON.
                var MenuIds = JObject.Parse(collection.Header)["MenuId"].ToString();
                List<int> Ids = new List<int>();
                // Text of up to five characters is taken as one id; anything longer is
                // deserialized as a list of ints, so "7" gives [7] and an array of 3 and 4 gives
                // [3, 4].
                if(MenuIds.Length > 5)
                    Ids = JsonConvert.DeserializeObject<List<int>>(MenuIds);
                else
                    Ids.Add(Convert.ToInt32(MenuIds));
                
                // Each chosen menu becomes one RolMenuDTO for the same role, with Lectura and
                // Escritura both set to "1".
                List<RolMenuDTO> rolesMenu = new List<RolMenuDTO>();
                foreach(var i in Ids)
                    rolesMenu.Add(new RolMenuDTO() { RolId = RolId, MenuId = i,Lectura = "1",Escritura ="1" });

                if (collection.EditAction == "1")
                    rolMenuService.Insert(rolesMenu);
                result.message = "RolMenu grabado satisfactoriamente.";
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// Returns every menu in parent-first order, each with its depth and the given role's
        /// permission flags for the tree grid.
        /// </summary>
        [HttpPost]
        public ActionResult ListRolMenu(string rolId)
        {
            try
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                IEnumerable<MenuDTO> menuList = menuService.ListarMenu(dictionary);
                // After this line menuList holds the depth-first order from ordenarLista, which
                // the join below keeps.
                menuList = ordenarLista(menuList.ToList(), null);
                // With no rolId the filter becomes 0, and the menus are still listed in full.
                if (!string.IsNullOrEmpty(rolId))
                    dictionary.Add("rolId", rolId);
                else
                    dictionary.Add("rolId", 0);
                
                // Only menus already linked to the role come back here; the join below fills the
                // rest with defaults.
                IEnumerable<RolMenuDTO> rolMenuList = rolMenuService.ListarRolMenu(dictionary);
                
                var result = new
                {
                    draw = 1,
                    recordsTotal = 1,
                    recordsFiltered = menuList.Count(),
                    data = from m in menuList
                           join rm in rolMenuList on m.MenuId equals rm.MenuId into temp
                           from list in temp.DefaultIfEmpty()
                           select new
                           {
                               // The left join keeps every menu: where the role has no RolMenu
                               // row, text is 0 and Estado, Lectura and Escritura are "0". parent
                               // is "" for roots, and level is the depth from getLevel.
                               id = m.MenuId.ToString(),
                               state = menuList.ToList().Exists(e => e.MenuId == m.MenuId) == false ? true : false,
                               opened = true,
                               parent = !m.MenuPadreId.HasValue ? "" : m.MenuPadreId.ToString(),
                               level = !m.MenuId.HasValue ? 0 : getLevel(menuList.ToList(), m.MenuId),
                               text = list == null ? 0 : list.RolMenuId,
                               text1 = 1,
                               urn = m.MenuId,
                               menu = m.Nombre,
                               Estado = list == null ? "0" : list.EstadoCheck,
                               Lectura = list == null ? "0" : list.Lectura,
                               Escritura = list == null ? "0" : list.Escritura
                           }
                };

                return Json(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only RolMenuId is set on the DTO, so that id is all the service's Delete receives.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteRolItem(int id)
        {
            JsonResultMessage result = new JsonResultMessage();
            try
            {                
                RolMenuDTO rolMenuDTO = new RolMenuDTO();
                rolMenuDTO.RolMenuId = id;
                rolMenuService.Delete(rolMenuDTO);
                result.message = "Elimiando correctamente.";
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return Json(result,JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Convert.ToInt32 turns a null rolId into 0 and throws FormatException for non-numeric
        /// text.
        /// </summary>
        [HttpGet]
        public ActionResult EditMenu(string rolId)
        {
            RolMenuDTO rolMenuDTO = new RolMenuDTO();
            rolMenuDTO.RolId = Convert.ToInt32(rolId);
            return PartialView(rolMenuDTO);
        }

        /// <summary>
        /// Builds a pre-order walk: each menu with the given parent, sorted by Orden, is followed
        /// at once by its own descendants. Roots A (Orden 1) and B (Orden 2), with C under A, give
        /// A, C, B. A menu whose MenuPadreId names no listed menu is never reached and is dropped.
        /// </summary>
        private List<MenuDTO> ordenarLista(List<MenuDTO> list, int? menuPadreId)
        {
            List<MenuDTO> temp = new List<MenuDTO>();
            foreach (var i in list.Where(x => x.MenuPadreId == menuPadreId).OrderBy(m =>m.Orden))
            {
                temp.Add(i);
                var child = ordenarLista(list, i.MenuId);
                if (child.Count > 0)                
                    temp.AddRange(child);                
                
            }
            return temp;
        }

        /// <summary>
        /// Despite its name, menuPadreId receives the menu's own MenuId: the lookup finds that
        /// menu, then climbs one parent per call. For C under root A, getLevel(C) finds C, which
        /// has parent A, and returns 1 + getLevel(A) = 1 + 1 = 2. An id absent from the list, or a
        /// root, gives 1.
        /// </summary>
        private int getLevel(List<MenuDTO> menuList, int? menuPadreId)
        {
            var padre = menuList.Where(x => x.MenuId == menuPadreId).FirstOrDefault();
            if (padre == null || !padre.MenuPadreId.HasValue)
                return 1;
            return 1 + getLevel(menuList, padre.MenuPadreId);
        }
    }
}
