/*
 * Extends IEntityServiceBase for AtributoDTO with a listing that takes no filter parameters at
 * all.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IAtributoService : IEntityServiceBase<AtributoDTO>
    {
        IEnumerable<AtributoDTO> ListarAtributo(); 
    }
}
