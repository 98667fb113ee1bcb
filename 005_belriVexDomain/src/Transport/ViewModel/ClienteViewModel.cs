using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class ClienteViewModel
    {
    }
}
