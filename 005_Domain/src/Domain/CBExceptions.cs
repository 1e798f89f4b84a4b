using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    /// <summary>
    /// An error the CB server answered a request with
    /// </summary>
    public class CBException : Exception
    {
        /// <summary>
        /// Numeric code returned by the server with the error text; set only by the constructor.
        /// </summary>
        public int ErrorCode { get; private set; }

        public CBException( string errorText, int errorCode ) : base( errorText )
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// Values that did not pass validation, on the server or before a request is sent
    /// </summary>
    public class ValidationException : Exception
    {
        public List<ValidationError> Errors { get; private set; }

        public ValidationException( string message ) : this( message, new List<ValidationError>() )
        {
        }

        public ValidationException( string message, List<ValidationError> errors ) : base( message )
        {
            // A null list becomes an empty one, so Errors is never null and callers can enumerate
            // it without a check.
            Errors = errors ?? new List<ValidationError>();
        }
    }
}
