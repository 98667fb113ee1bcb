using System.Collections.Generic;

namespace belriVex.Infra.Factory
{
    /// <summary>
    /// CRUD and search members callers reach through the service interfaces that extend this one.
    /// SearchFor(parameterList) binds to the two-argument search with orderBy left null.
    /// </summary>
    public interface IEntityServiceBase<T> where T : class
    {
        List<T> SearchFor(Dictionary<string, object> parameterList, string orderBy = null);
        T GetById(int id);
        void Create(T entity);
        void Update(T entity);
        void Delete(T entity);
        void Insert(List<T> entity);
    }
}
