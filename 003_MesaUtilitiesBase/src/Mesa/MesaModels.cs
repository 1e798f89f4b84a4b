using System;
using System.Collections.Generic;

namespace Mesa
{
    public class CBDateFormat
    {
    }
}
