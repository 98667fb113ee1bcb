/*
 * Defines the BienImagen repository contract: a dictionary-filtered listing, creation from one
 * image or from a list that still returns a single BienImagen, and picture update and removal.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IBienImagenRepository : IRepositoryBase<BienImagen>
    {
        IEnumerable<BienImagen> ListarBienImagen(Dictionary<string, object> parameters);
        BienImagen CreateBienImagen(BienImagen bienImagen);
        BienImagen CreateBienImagen(List<BienImagen> bienImagens);

        void UpdatePicture(BienImagen bienImages);
        void EliminarImagen(BienImagen bienImages);
    }
}
