/*
 * Payment form data in which every field is nullable, so absent values stay null instead of taking
 * defaults.
 */
using System;

namespace Models
{
    public class PaymentViewModel
    {
        public Guid? objectId { get; set; }
        public bool? isCredit { get; set; }
        public Guid? clientId { get; set; }
        public String clientName { get; set; }
        public Guid? billableObjectId { get; set; }
        public String billableObjectName { get; set; }
        public String receivedFrom { get; set; }
    }
}
