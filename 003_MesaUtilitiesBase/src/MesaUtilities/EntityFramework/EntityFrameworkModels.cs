/*
 * Declares PlaidItem, a class with no members, in the EntityFramework namespace.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.EntityFramework
{
    public class PlaidItem
    {
    }
}
