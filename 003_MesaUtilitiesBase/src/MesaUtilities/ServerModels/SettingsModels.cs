/*
 * Declares the ProcessStatus server model in the MesaUtilities namespace.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class ProcessStatus
    {
    }
}
