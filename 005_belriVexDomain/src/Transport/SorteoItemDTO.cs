/*
 * Carries only a client key, one per entry in SorteoDTO.sorteoItemDTOList.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SorteoItemDTO
    {
        public int ClienteId { get; set; }
    }
}
