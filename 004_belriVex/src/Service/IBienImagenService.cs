/*
 * Extends IEntityServiceBase<BienImagenDTO> with a dictionary-filtered listing, batch creation, a
 * picture update and a removal, all synchronous.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IBienImagenService : IEntityServiceBase<BienImagenDTO>
    {

        IEnumerable<BienImagenDTO> ListarBienImagen(Dictionary<string, object> parameters);
        /// <summary>
        /// Takes a whole list but returns a single BienImagenDTO for the call.
        /// </summary>
        BienImagenDTO CreateBienImagen(List<BienImagenDTO> bienImagens);
        void UpdatePicture(BienImagenDTO bienImagen);
        void EliminarImagen(BienImagenDTO bienImagen);
    }
}
