/*
 * An internal class whose only member is an empty public constructor; it holds no state and does
 * nothing.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Data.Entity;

namespace belriVex.Repositories
{
    class UtilidadRepository
    {


        public UtilidadRepository() { }



    }
}
