/*
 * Request body carrying only the redirect URI used to build a DocuSign authorization link.
 */
using MesaUtilities;
using System;
using System.Web;

namespace MesaUtilities
{
    public class DocuSignAuthUriRequest
    {
        public String RedirectUri { get; set; }
    }
}
