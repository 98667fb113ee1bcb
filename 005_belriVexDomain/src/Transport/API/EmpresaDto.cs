/*
 * Declares a transport type with no members.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.API
{
    public class EmpresaDto
    {
    }
}
