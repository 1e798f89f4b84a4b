/*
 * Formats the message as "There was an error {action}", followed by either the HTTP status and
 * response body or a message, with the causing exception kept as inner.
 */
using System;

namespace MesaUtilities
{
    /// <summary>
    /// LawPay (AffiniPay) refused or failed a request
    /// </summary>
    public class LawPayException : Exception
    {
        public LawPayException(string action, int statusCode, string content) : base($"There was an error {action} ({statusCode}): {content}")
        {
        }

        public LawPayException(string action, string message, Exception innerException) : base($"There was an error {action}: {message}", innerException)
        {
        }
    }
}
