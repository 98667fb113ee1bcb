/*
 * Declares no properties, so an instance carries no data.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class KardexProductoDTO
    {
    }
}
