/*
 * Data-contract status object with a signature-requested flag and a signed-status string; unset
 * values default to false and an empty string, never null.
 */
using MesaUtilities;
using System;
using System.Runtime.Serialization;
using System.Web;

namespace MesaUtilities
{
    [DataContract(Namespace = "www.Torlaro.com")]
    public class DocuSignDocumentStatus
    {
        [DataMember(Name = "isSignatureRequested")]
        public bool IsSignatureRequested { get; set; } = false;

        [DataMember(Name = "signedStatus")]
        public String SignedStatus { get; set; } = "";
    }
}
