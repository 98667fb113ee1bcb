/*
 * Defines the repository contract for Menus entities: a dictionary-filtered listing plus create
 * and edit methods that return nothing.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IMenuRepository : IRepositoryBase<Menus>
    {
        IEnumerable<Menus> ListarMenu(Dictionary<string, object> parameters);
        void CreateMenu(Menus menu);
        void EditMenu(Menus menu);
    }
}
