using System.Collections.Generic;

namespace belriVex.Infra.Factory.Core
{
    public interface IServiceBase<T> where T : class
    {
    }
}
