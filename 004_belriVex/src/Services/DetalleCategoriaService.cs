/*
 * Manages category detail records for callers that use DetalleCategoriaDTO and leaves storage to
 * an IDetalleCategoriaRepository. The file has no using directive for belriVex.Domain, so wherever
 * a DTO is mapped into the entity, the type is written as Domain.DetalleCategoria, which resolves
 * inside the belriVex namespace. Delete reloads the entity by id before removing it. GetById fills
 * in the mapped DTO with keys read from the entity's SubCategoria navigation. Exceptions propagate
 * to the caller.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class DetalleCategoriaService : IServiceBase<DetalleCategoriaDTO>, IDetalleCategoriaService
    {
        private IDetalleCategoriaRepository _detalleCategoriaRepository;

        public DetalleCategoriaService(IDetalleCategoriaRepository detalleCategoriaRepository)
        {
            _detalleCategoriaRepository = detalleCategoriaRepository;
        }

        public void Delete(DetalleCategoriaDTO entity)
        {
            try
            {
                // Only DetalleCategoriaId is taken from the DTO, and the stored entity, not a
                // mapped copy, is passed to Delete.
                var detalleEnti = _detalleCategoriaRepository.GetById(entity.DetalleCategoriaId);
                _detalleCategoriaRepository.Delete(detalleEnti);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DetalleCategoriaDTO GetById(int id)
        {
            try
            {
                var detalleEnti = _detalleCategoriaRepository.GetById(id);

                //Para poder llenar la categoriaId en el detalle
                var detalleDto = AutoMapper.Mapper.Map<DetalleCategoriaDTO>(detalleEnti);
                // Dereferences detalleEnti.SubCategoria, so a missing row or an unloaded
                // SubCategoria throws NullReferenceException here instead of returning a partial
                // DTO.
                detalleDto.CategoriaId = detalleEnti.SubCategoria.CategoriaId;
                // Set explicitly after mapping, so this key comes from the entity whatever the
                // mapping configuration does with it.
                detalleDto.SubCategoriaId = detalleEnti.SubCategoriaId;

                return detalleDto;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(DetalleCategoriaDTO entity)
        {
            try
            {
                var detalleEnti = AutoMapper.Mapper.Map<Domain.DetalleCategoria>(entity);
                _detalleCategoriaRepository.Insert(detalleEnti);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<DetalleCategoriaDTO> ListarDetalleCategoria(Dictionary<string, object> parameters)
        {
            try
            {
                return AutoMapper.Mapper.Map<IEnumerable<Domain.DetalleCategoria>, IEnumerable<DetalleCategoriaDTO>>
                     (_detalleCategoriaRepository.ListarDetalleCategoria(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }

        public DetalleCategoriaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<DetalleCategoriaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(DetalleCategoriaDTO entity)
        {
            try
            {
                // Builds a new entity from the DTO instead of loading the stored one, so every
                // mapped field of the DTO is handed to the repository's Update.
                var detalleEnti = AutoMapper.Mapper.Map<Domain.DetalleCategoria>(entity);
                _detalleCategoriaRepository.Update(detalleEnti);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
