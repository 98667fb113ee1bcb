using System.Collections.Generic;

namespace belriVex.Infra.Factory
{
    public interface IEntityServiceBase<T> where T : class
    {
    }
}
