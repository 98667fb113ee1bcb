/*
 * The list maps repository results to MenuDTO. CreateMenu and EditMenu map the DTO to Menus and
 * call the repository directly, without the base Write.
 */
using System.Collections.Generic;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class MenuService : EntityService<MenuDTO, Menus>, IMenuService
    {
        private readonly IMenuRepository menuRepository;

        public MenuService(IMenuRepository menuRepository) : base(menuRepository)
        {
            this.menuRepository = menuRepository;
        }

        public IEnumerable<MenuDTO> ListarMenu(Dictionary<string, object> parameters)
        {
            return Mapper.Map<IEnumerable<Menus>, List<MenuDTO>>(menuRepository.ListarMenu(parameters));
        }

        // The repository runs its own transaction (no ambient TransactionScope: it would fail to enlist).
        public void CreateMenu(MenuDTO menu)
        {
            menuRepository.CreateMenu(Mapper.Map<Menus>(menu));
        }

        /// <summary>
        /// Like CreateMenu, this has no Write wrapper, so transaction handling and error logging
        /// are left to the repository.
        /// </summary>
        public void EditMenu(MenuDTO menu)
        {
            menuRepository.EditMenu(Mapper.Map<Menus>(menu));
        }
    }
}
