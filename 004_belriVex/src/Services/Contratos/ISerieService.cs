/*
 * Adds two SerieDTO list queries, ListarSerie and ListarSerieVenta, to the generic entity service;
 * both take a parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISerieService : IEntityServiceBase<SerieDTO>
    {
        IEnumerable<SerieDTO> ListarSerie(Dictionary<string, object> parameters);
        IEnumerable<SerieDTO> ListarSerieVenta(Dictionary<string, object> parameters);
    }
}
