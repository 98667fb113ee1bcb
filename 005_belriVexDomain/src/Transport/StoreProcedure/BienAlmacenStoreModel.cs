using System;
using System.Collections.Generic;

namespace belriVex.Transport.StoreProcedure
{
    public class BienAlmacenStoreModel
    {
        public int AlmacenId { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
    }
}
