/*
 * Maps BienImagen DTOs to entities and passes them to the BienImagen repository for bulk create,
 * single insert, removal and picture updates. ListarBienImagen goes the other way: it reads the
 * records the repository matches for the given parameters, maps them to DTOs and fills in fields
 * the entities do not carry, a Url built from the shared image path, the company's Online flag and
 * a RequestId. The image path is held in a static field read from app settings, shared by every
 * instance. Unlike AreaService, no write here opens a TransactionScope, so each repository call
 * stands on its own.
 */
#region

using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using belriVex.Transport;
#endregion

namespace belriVex.Service
{
    public class BienImagenService : IEntityServiceBase<BienImagenDTO>, IBienImagenService
    {
        private readonly IBienImagenRepository bienImagenRepository;
        private readonly IEmpresaRepository empresaRepository;
        /// <summary>
        /// Read once when the class is first used and shared by all instances; if the UrlPathImg
        /// key is absent the value is null, and concatenating null yields just NombreFisico as the
        /// Url.
        /// </summary>
        private static string pathUrlImage = System.Web.Configuration.WebConfigurationManager.AppSettings["UrlPathImg"];

        public BienImagenService(IBienImagenRepository bienImagenRepository, IEmpresaRepository empresaRepository)
        {
            this.bienImagenRepository = bienImagenRepository;
            this.empresaRepository = empresaRepository;
        }

        #region IService Members

        public void Create(BienImagenDTO entity)
        {
            throw new NotImplementedException();
        }

        public BienImagenDTO CreateBienImagen(List<BienImagenDTO> bienImagens)
        {
            try
            {
                // The returned DTO is newly constructed and carries nothing from the saved
                // records.
                BienImagenDTO salida = new BienImagenDTO();
                List<BienImagen> tEntity = Mapper.Map<List<BienImagenDTO>, List<BienImagen>>(bienImagens);
                // New pictures are active ("A"), the status the product's picture list shows.
                tEntity.ForEach(x => x.Estado = "A");
                // All mapped records go to the repository in one call, after every one has been
                // marked active.
                bienImagenRepository.CreateBienImagen(tEntity);
                return salida;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(BienImagenDTO entity)
        {
            throw new NotImplementedException();
        }

        public void EliminarImagen(BienImagenDTO bienImagen)
        {
            try
            {
                // The whole DTO is mapped and passed on, so the repository decides which mapped
                // fields identify the image to remove.
                var imagen=Mapper.Map<BienImagen>(bienImagen);
                bienImagenRepository.EliminarImagen(imagen);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public BienImagenDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(BienImagenDTO entity)
        {
            try
            {
                var tEntity = Mapper.Map<BienImagen>(entity);
                // Stored without a transaction scope and without the status marking that
                // CreateBienImagen applies.
                bienImagenRepository.Insert(tEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(List<BienImagenDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<BienImagenDTO> ListarBienImagen(Dictionary<string, object> parameters)
        {
            try
            {
                // parameters must contain "empresaId" or the indexer throws; a null value converts
                // to 0. The company is loaded before the images and is used in the loop below, so
                // a null result fails there when any image is returned.
                var empresa = empresaRepository.GetById(Convert.ToInt32(parameters["empresaId"]));
                var lista = Mapper.Map<IEnumerable<BienImagen>, IEnumerable<BienImagenDTO>>(
                               bienImagenRepository.ListarBienImagen(parameters));
                // The ToList copy holds the same DTO instances, so setting fields here changes
                // what lista returns; e.g. a path "imgs/" and NombreFisico "p1.jpg" give Url
                // "imgs/p1.jpg" and RequestId "p1.jpg".
                lista.ToList().ForEach(dto => { dto.Url = pathUrlImage + dto.NombreFisico; dto.Online = empresa.Online; dto.RequestId = dto.NombreFisico; });
                
                return lista;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public BienImagenDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<BienImagenDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<BienImagenDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(BienImagenDTO entity)
        {
            throw new NotImplementedException();
        }

        public void UpdatePicture(BienImagenDTO bienImagen)
        {
            try
            {
                // Like EliminarImagen, the full mapped entity goes to the repository, which
                // chooses the fields it updates.
                var imagen = Mapper.Map<BienImagen>(bienImagen);
                bienImagenRepository.UpdatePicture(imagen);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion IService Members
    }
}
