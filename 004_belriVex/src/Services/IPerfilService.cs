/*
 * Declares one dictionary-filtered listing of PerfilDTO, returned as a List, with no base service.
 */
using System.Collections.Generic;
using belriVex.Transport;

namespace belriVex.Services
{
    public interface IPerfilService
    {
        List<PerfilDTO> ListarPerfil(Dictionary<string, object> parameters);
    }
}
