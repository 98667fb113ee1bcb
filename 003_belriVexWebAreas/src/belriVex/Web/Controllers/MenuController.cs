/*
 * Builds the navigation menu for the signed-in user as a tree of MenuTreeNode items returned as
 * JSON. GetMenu picks the menus: all active ones for a SysMaster user, otherwise the active menus
 * that the user's roles may read. ObtenerArbol then nests them by MenuPadreId, starting from the
 * top-level items whose parent is null. obtenerURL turns each menu's stored Url and Area into a
 * routed link. ObtenerArbolModulo builds a two-level tree of modules and their menus instead.
 */
using belriVex.Common;
using belriVex.Service;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Web.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web.Controllers
{
    /// <summary>
    /// Only authenticated requests reach these actions.
    /// </summary>
    [Authorize]
    public class MenuController : AppController
    {

        private readonly IMenuService _menuService;
        private readonly IRolMenuService rolMenuService;
        private readonly IModuloService moduloService;
        /// <summary>
        /// One logger for the class, shared by all instances.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();


        public MenuController(IMenuService menuService, IUsuarioService usuarioService,IRolMenuService rolMenuService, IModuloService moduloService) :
            base(usuarioService)
        {
            _menuService = menuService;
            this.rolMenuService = rolMenuService;

         
            this.moduloService = moduloService;
 
        }
                
        [HttpPost]
        public JsonResult GetMenu()
        {
            logger.Info("ObtenerMenuAsignado :: Start Execution");

            List<MenuDTO> listaModuloMenus = new List<MenuDTO>();
            if (SysMaster())
            {
                logger.Info("ObtenerMenuAsignado :: SysMaster");

                var arguments = new Dictionary<string, object>();
                arguments.Add("estado", EstadoConstante.ACTIVO);
                listaModuloMenus = _menuService.ListarMenu(arguments).ToList();
            }
            else
            {
                var arguments = new Dictionary<string, object>();
                // The roles come from the base controller's ObtenerRoles, and only entries with
                // read enabled and an active state are requested.
                arguments.Add("rolList", ObtenerRoles());
                arguments.Add("lectura", HabilitadoConstante.HABILITADO);
                arguments.Add("estado", EstadoConstante.ACTIVO);
                var listaRolesMenu = rolMenuService.ListarRolMenu(arguments);
                foreach (var rolMenu in listaRolesMenu)
                {

                    // The MenuId check keeps each menu once even when several role entries point
                    // to it; for example, two entries for menu 5 add it a single time.
                    if (listaModuloMenus.Count > 0)
                    {
                        if (listaModuloMenus.SingleOrDefault(m => m.MenuId == rolMenu.MenuDTO.MenuId) == null)
                        {
                            listaModuloMenus.Add(rolMenu.MenuDTO);
                           
                        }
                    }
                    else
                    {
                        listaModuloMenus.Add(rolMenu.MenuDTO);
                       
                    }

                

                }
            }



            // Passing null starts from root menus, so a menu whose parent is not in the list never
            // appears; each level is then ordered by Orden.
            var  valores = ObtenerArbol(listaModuloMenus.Distinct().OrderBy(x => x.MenuId).ToList(), null);

            logger.Info("ObtenerMenuAsignado :: Execution finished!");
            return Json(valores, JsonRequestBehavior.AllowGet);
        }

        public List<MenuTreeNode> ObtenerArbolModulo(List<ModuloDTO> list)
        {
            return list.Select(x => new MenuTreeNode
            {
                Id = x.ModuloId.ToString(),
                Text = x.Nombre,
                Icon = x.Imagen,
                Url = string.Empty,
                Nodes = x.menuDTOs.Select(a => new MenuTreeNode
                {
                    Id = x.ModuloId.ToString(),
                    Text = a.Nombre,
                    Url = obtenerURL(a),
                    Order = a.Orden

                }).OrderBy(a => a.Order).ToList(),
                Order = x.Orden

            }).OrderBy(x => x.Order).ToList();
        }

        /// <summary>
        /// Recurses on each item's MenuId; for example, menu 1 with no parent and menu 2 with
        /// parent 1 give one root node 1 whose Nodes holds node 2.
        /// </summary>
        public List<MenuTreeNode> ObtenerArbol(List<MenuDTO> list, int? parent)
        {
            return list
           .Where(x => x.MenuPadreId == parent)
           .Select(x => new MenuTreeNode()
           {
               Id = x.MenuId.ToString(),
               Text = x.Nombre,
               Icon = x.RutaImagen,
               Url = obtenerURL(x),
               Nodes = ObtenerArbol(list, x.MenuId),
               Order = x.Orden
           })
           .OrderBy(x => x.Order).ToList();
        }

        private string obtenerURL(MenuDTO menuDTO)
        {
            string queryString = string.Empty;

            string url = string.Empty; ;
            if (string.IsNullOrEmpty(menuDTO.Url))
            {
                url = string.Empty;
            }
            else
            {
                // The first segment goes to Url.Action as the controller name and the second as
                // the action name; for example "Conductor/Bandeja?x=1" yields
                // Url.Action("Bandeja", "Conductor", ...) plus "?x=1". A Url without '/' throws
                // IndexOutOfRangeException.
                string controller = menuDTO.Url.Split('/')[1];
                string action = menuDTO.Url.Split('/')[0];
                // IndexOf > 0 means a '?' at the very start of the segment is not split off as a
                // query string.
                if (controller.IndexOf('?') > 0)
                {
                    queryString = "?" + controller.Split('?')[1];
                    controller = controller.Split('?')[0];
                }
                // Area is trimmed so that padded values still match a registered area name such as
                // "RHH" or "SG".
                url = Url.Action(controller, action, new { area = menuDTO.Area.Trim() });

            }

            // For an empty Url both parts are empty, so the node gets an empty link.
            return url + queryString;
        }
    }
}
