/*
 * Moves Saldo records between the repository and SaldoDTO form with the static AutoMapper mapper.
 * CreateSaldo and Update build the entity in two steps. The header is mapped first, and then the
 * DTO's saldoItemDTOs list is mapped on its own and assigned to SaldoItem. Because of this, the
 * lines the repository receives come from saldoItemDTOs, whatever the header map produced. GetById
 * and ListarSaldo are read paths that map repository results straight back to DTOs.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using belriVex.Infra.Factory.Core;
using belriVex.Infra.Factory;
using belriVex.Services;

namespace belriVex.Services
{
    /// <summary>
    /// Balances are created and edited together with their item lines; Insert and SearchFor throw
    /// NotImplementedException.
    /// </summary>
    public class SaldoService : IServiceBase<SaldoDTO>, ISaldoService
    {
        /// <summary>
        /// Set once in the constructor and shared by every method; no null check is made.
        /// </summary>
        private ISaldoRepository saldoRepository;

        public SaldoService(ISaldoRepository saldoRepository)
        {
            this.saldoRepository = saldoRepository;
        }

        public SaldoDTO CreateSaldo(SaldoDTO saldoDTO)
        {
            try
            {
                Saldo saldo = Mapper.Map<Saldo>(saldoDTO);

                // This assignment runs after the header map, so it replaces whatever the header
                // map put in SaldoItem; the lines saved are the ones in saldoItemDTOs.
                saldo.SaldoItem = Mapper.Map<List<SaldoItemDTO>, List<SaldoItem>>(saldoDTO.saldoItemDTOs);

                this.saldoRepository.CreateSaldo(saldo);
                // The caller gets back the same DTO instance it passed in. The mapped Saldo is a
                // separate object, so anything the repository writes onto it is not reflected
                // here.
                return saldoDTO;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SaldoDTO GetById(int id)
        {
            try
            {
                // The id is passed to the repository unchanged, so the repository alone applies
                // any range rules; the result is mapped to a new SaldoDTO.
                return Mapper.Map<SaldoDTO>(saldoRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(SaldoDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SaldoDTO> ListarSaldo(Dictionary<string, object> parameters)
        {
            try
            {
                // Unlike the other listing methods in these services, no ToList follows, so
                // callers receive whatever collection AutoMapper builds for an IEnumerable
                // destination.
                return Mapper.Map<IEnumerable<Saldo>, IEnumerable<SaldoDTO>>(saldoRepository.ListarSaldo(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SaldoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SaldoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Saves an edited balance with its lines, mapped as CreateSaldo maps them.
        /// </summary>
        public void Update(SaldoDTO entity)
        {
            Saldo saldo = Mapper.Map<Saldo>(entity);
            saldo.SaldoItem = Mapper.Map<List<SaldoItemDTO>, List<SaldoItem>>(entity.saldoItemDTOs);
            // The method returns nothing, so the caller's DTO is not refreshed with anything the
            // repository changes on the mapped entity.
            this.saldoRepository.Update(saldo);
        }
    }
}
