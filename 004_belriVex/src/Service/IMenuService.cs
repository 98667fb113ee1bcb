/*
 * Extends IEntityServiceBase<MenuDTO> with a dictionary-filtered listing plus create and edit
 * methods that take a MenuDTO and return nothing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IMenuService : IEntityServiceBase<MenuDTO>
    {
        IEnumerable<MenuDTO> ListarMenu(Dictionary<string, object> parameters);
        void CreateMenu(MenuDTO menu);
        void EditMenu(MenuDTO menu);
    }
}
