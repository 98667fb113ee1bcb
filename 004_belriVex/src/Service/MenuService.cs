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

        public void CreateMenu(MenuDTO menu)
        {
            Write(() => menuRepository.CreateMenu(Mapper.Map<Menus>(menu)));
        }

        public void EditMenu(MenuDTO menu)
        {
            Write(() => menuRepository.EditMenu(Mapper.Map<Menus>(menu)));
        }
    }
}
