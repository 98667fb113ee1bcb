/*
 * Contract of the generic repositories: single and batch insert, update, delete, lookup by integer
 * key, and a filtered, row-limited, ordered search.
 */
using System.Collections.Generic;

namespace belriVex.Infra.Factory
{
    public interface IRepositoryBase<T> where T : class
    {
        void Insert(T entity);
        void Insert(List<T> entities);
        void Update(T entity);
        void Delete(T entity);
        T GetById(int id);
        List<T> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy);
    }
}
