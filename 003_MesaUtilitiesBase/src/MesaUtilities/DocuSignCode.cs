/*
 * Holds one string value, bound by its exact lowercase property name, code.
 */
using MesaUtilities;
using System;
using System.Web;

namespace MesaUtilities
{
    public class DocuSignCode
    {
        public String code { get; set; }
    }
}
