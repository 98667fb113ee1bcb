/*
 * Extends IEntityServiceBase for UnidadMedidaDTO with two FindUnidadMedida overloads and a
 * dictionary-filtered listing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IUnidadMedidaService : IEntityServiceBase<UnidadMedidaDTO>
    {
        /// <summary>
        /// The overloads differ only in the key: a string code here and a parameter dictionary
        /// next, and each returns one DTO.
        /// </summary>
        UnidadMedidaDTO FindUnidadMedida(string codigo);

        UnidadMedidaDTO FindUnidadMedida(Dictionary<string, object> parameters);

        IEnumerable<UnidadMedidaDTO> ListarUnidadMedida(Dictionary<string, object> parameters);
    }
}
