/*
 * Turns a failed Payrix call into an exception whose message names the action and the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// Payrix refused or failed a request
    /// </summary>
    public class PayrixException : Exception
    {
        public PayrixException(string action, string content) : base($"There was an error {action}: {content}")
        {
        }

        /// <summary>
        /// Joins every error message with one space, so "Invalid token" and "Declined" with status
        /// 400 give "(400): Invalid token Declined". The errors argument must not be null.
        /// </summary>
        public PayrixException(string action, int statusCode, List<PayrixError> errors) : base($"There was an error {action} ({statusCode}): {string.Join(" ", errors.Select(e => e.Message))}")
        {
        }
    }
}
