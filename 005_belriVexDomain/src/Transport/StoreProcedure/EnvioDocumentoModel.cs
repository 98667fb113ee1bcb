/*
 * Declares an empty stored-procedure model that has no properties to carry.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.StoreProcedure
{
    public class EnvioDocumentoModel
    {
    }
}
