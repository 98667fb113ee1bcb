/*
 * Handles SorteoPayment records through two repositories: the payment repository stores and reads
 * payments, and an IClienteRepository is used only to look up the paying Cliente.
 * CreateSorteoPayment accepts a payment only when the client's SaldoPuntos covers the payment's
 * Costo, and it checks this before anything is written. ListarSorteoPayment maps each stored
 * payment to a DTO. When the parameters carry an opciones list, it also counts how many of those
 * numbers appear in the payment's own Opciones and stores that count in Asierto.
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
using System.Linq;
using belriVex.Infra.Factory;
using belriVex.Services;

namespace belriVex.Services
{
    public class SorteoPaymentService : IEntityServiceBase<SorteoPaymentDTO>, ISorteoPaymentService
    {
        private ISorteoPaymentRepository sorteoPaymentRepository;
        /// <summary>
        /// Holds the IClienteRepository. Only CreateSorteoPayment reads it, to fetch the client for
        /// the balance check.
        /// </summary>
        private IClienteRepository proveedorRepository;

        public SorteoPaymentService(ISorteoPaymentRepository sorteoPaymentRepository, IClienteRepository proveedorRepository)
        {
            this.sorteoPaymentRepository = sorteoPaymentRepository;
            this.proveedorRepository = proveedorRepository;
        }

        public void Create(SorteoPaymentDTO entity)
        {
            throw new NotImplementedException();
        }

        public SorteoPaymentDTO CreateSorteoPayment(SorteoPaymentDTO sorteoPayment)
        {
            try
            {
                Cliente cliente = proveedorRepository.GetById(sorteoPayment.ClienteId);
                // A balance equal to the cost passes. With SaldoPuntos 50 and Costo 50 this test
                // is false and the payment is saved, while Costo 51 throws before any write.
                if (cliente.SaldoPuntos < sorteoPayment.Costo)
                {
                    throw new ApplicationException("El cliente no tiene saldo sufiente para participar en este sorteo...");
                }

                SorteoPayment sorteoPaymentResult = Mapper.Map<SorteoPayment>(sorteoPayment);

                this.sorteoPaymentRepository.CreateSorteoPayment(sorteoPaymentResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The caller's own DTO is returned, not a mapping of the stored entity, so any value
            // the repository sets on sorteoPaymentResult does not reach the caller.
            return sorteoPayment;
        }

        public void Delete(SorteoPaymentDTO entity)
        {
            throw new NotImplementedException();
        }

        public SorteoPaymentDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public SorteoPaymentDTO GetSorteoPayment(int sorteoPaymentId)
        {
            try
            {
                // The id goes to the repository unchanged, and the found entity is mapped to a new
                // SorteoPaymentDTO.
                return Mapper.Map<SorteoPaymentDTO>(sorteoPaymentRepository.GetSorteoPayment(sorteoPaymentId));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(SorteoPaymentDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<SorteoPaymentDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SorteoPaymentDTO> ListarSorteoPayment(Dictionary<string, object> parameters)
        {
            List<SorteoPaymentDTO> sorteoPaymentDTOs = new List<SorteoPaymentDTO>();
            try
            {
                // ToList runs the repository query once up front, and each stored payment then
                // yields exactly one DTO in the same order.
                List<SorteoPayment> sorteoPayments = sorteoPaymentRepository.ListarSorteoPayment(parameters).ToList();

                sorteoPayments.ForEach(sm =>
                {
                    SorteoPaymentDTO sorteoPayment = Mapper.Map<SorteoPaymentDTO>(sm);
                    // Without an opciones key, each DTO keeps whatever Asierto value the mapper
                    // gave it.
                    if (parameters.ContainsKey("opciones"))
                    {
                        // The opciones value is split and parsed again for every payment.
                        // int.Parse accepts spaces around a number, but an empty entry such as the
                        // one in "3,,7" throws FormatException and aborts the whole listing.
                        List<int> opcionesDefault = Convert.ToString(parameters["opciones"]).Split(',').Select(int.Parse).ToList();
                        List<int> opcionList = new List<int>();

                        foreach (var opcionD in opcionesDefault)
                        {
                            // A null Opciones counts as no options and gives Asierto 0. Each pair
                            // of equal values adds one, so repeats are counted each time: opciones
                            // "3,7,12" against Opciones "7,12,20" gives 2, and opciones "7"
                            // against "7,7" also gives 2.
                            foreach (var opcion in sm.Opciones?.Split(',').Select(int.Parse).ToList() ?? new List<int>())
                            {
                                if (opcionD.Equals(opcion))
                                {
                                    opcionList.Add(opcionD);
                                }
                            }
                        }

                        sorteoPayment.Asierto = opcionList.Count(); ;

                    }
                    sorteoPaymentDTOs.Add(sorteoPayment);
                });

                return sorteoPaymentDTOs.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SorteoPaymentDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SorteoPaymentDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<SorteoPaymentDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(SorteoPaymentDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
