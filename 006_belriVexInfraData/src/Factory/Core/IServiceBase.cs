using System.Collections.Generic;

namespace belriVex.Infra.Factory.Core
{
    /// <summary>
    /// Members callers reach through the service interfaces that extend this one.
    /// SearchFor(parameterList) binds to the two-argument search with orderBy left null.
    /// </summary>
    public interface IServiceBase<T> where T : class
    {
        List<T> SearchFor(Dictionary<string, object> parameterList, string orderBy = null);
        T GetById(int id);
        void Insert(T entity);
        void Update(T entity);
    }
}
