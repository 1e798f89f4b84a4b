using System;
using System.Collections.Generic;

namespace Domain
{
    using Torlaro;
    using MesaUtilities;
    using System.Runtime.Serialization;

    #region CBAPIRequestResponseBase

    /// <summary>
    /// Base object for Request-Response structures - mainly handles parameter collection
    /// </summary>
    [DataContract( Namespace = "www.vendor.example" )]
    public class CBAPIRequestResponseBase
    {
        /// <summary>
        /// Parameters are read back by index, so Add calls must follow the order the server method
        /// expects. This stays null until Add or the setter runs; Count and Get treat null as
        /// empty.
        /// </summary>
        private List<object> _parms;

        /// <summary>
        /// Gets or sets the request parameters.
        /// </summary>
        /// <value>
        /// The request parameters.
        /// </value>
        [DataMember]
        public RequestParameters RequestParameters
        {
            get
            {
                if ( _parms != null )
                {
                    // A new copy is made on each call and run through Set, so lists become object
                    // arrays. Changing the returned object leaves this one untouched.
                    RequestParameters ret = new RequestParameters( _parms.Count );

                    for ( int i = 0; i < _parms.Count; i++ )
                    {
                        ret.Set( i, _parms[i] );
                    }
                    return ret;
                }
                return new RequestParameters();
            }
            set
            {
                // A null value, null parms or an empty array all leave an empty list, never null.
                if ( ( value != null )
                     && ( value.parms != null )
                     && ( value.parms.Length > 0 ) )
                {
                    _parms = new List<object>( (object[])value.parms );
                }
                else
                {
                    _parms = new List<object>();
                }
            }
        }

        /// <summary>
        /// Gets the number of parameters stored in the container
        /// </summary>
        public int Count
        {
            get
            {
                if ( _parms != null )
                {
                    return _parms.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Adds the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Add( object parameter )
        {
            if ( _parms == null )
            {
                _parms = new List<object>();
            }

            // Enums are sent as numbers. Unboxing to int needs the enum's underlying type to be
            // int; a byte- or long-based enum throws InvalidCastException.
            if ( parameter is Enum )
            {
                _parms.Add( (int)parameter );
            }
            else if ( parameter is DateTime )
            {
                _parms.Add( ( (DateTime)parameter ).ToIsoString() );
            }
            else if ( parameter is DateTime? )
            {
                DateTime? nDate = (DateTime?)parameter;
                if ( nDate.HasValue )
                {
                    _parms.Add( nDate.ToIsoString( false ) );
                }
                else
                {
                    _parms.Add( null );
                }
            }
            else
            {
                // A null parameter is stored as null and still takes its position.
                _parms.Add( parameter );
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Object" /> at the specified index.
        /// </summary>
        /// <value>
        /// Parameter at specified index
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public object this[int index] => Get( index );

        /// <summary>
        /// Gets the parameter at the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object Get( int index )
        {
            // An index past the end reads as null; a negative index throws
            // ArgumentOutOfRangeException.
            if ( ( _parms != null )
                 && ( index < _parms.Count ) )
            {
                return _parms[index];
            }
            return null;
        }

        /// <summary>
        /// Gets the array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public T[] GetArray<T>( int index = 0 )
        {
            // Returns null, not an empty array, when the slot is missing, is not an object[], or
            // is empty. (T) unboxes, so elements must be exactly T: a boxed int read with
            // GetArray<long> throws InvalidCastException, and a null element throws when T is a
            // value type.
            object[] set = Get( index ) as object[];
            if ( ( set != null )
                 && ( set.Length > 0 ) )
            {
                T[] ret = new T[set.Length];

                for ( int i = 0; i < set.Length; i++ )
                {
                    object val = set[i];
                    ret[i] = (T)val;
                }
                return ret;
            }
            return null;
        }
    }

    #endregion

    #region CBAPIRequest

    /// <summary>
    /// This class is meant as a wrapper to hold all requirement information for a static method call from the Rest API
    /// </summary>
    [DataContract( Namespace = "www.vendor.example" )]
    public class CBAPIRequest : CBAPIRequestResponseBase
    {
        /// <summary>
        /// Gets or sets the session id associated with this request.
        /// </summary>
        /// <value>
        /// The session id.
        /// </value>
        [DataMember]
        public Guid SessionId { get; set; }

        /// <summary>
        /// Gets or sets the authentication token.
        /// </summary>
        /// <value>
        /// The authentication token.
        /// </value>
        [DataMember]
        public string AuthToken { get; set; }

        /// <summary>
        /// Gets or sets the request type.
        /// </summary>
        /// <value>
        /// The request type.
        /// </value>
        [DataMember]
        public string RequestType { get; set; }

        /// <summary>
        /// Gets or sets the request method.
        /// </summary>
        /// <value>
        /// The request method.
        /// </value>
        [DataMember]
        public string RequestMethod { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CBAPIRequest" /> class.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="requestMethod">The request method.</param>
        /// <param name="authToken">The authentication token.</param>
        public CBAPIRequest( Guid sessionId, RequestMethod requestMethod, string authToken )
        {
            SessionId = sessionId;
            RequestMethod = requestMethod.MethodName;
            RequestType = requestMethod.RequestType.ToString();
            AuthToken = authToken;
        }
    }

    #endregion

    #region CBAPIResponse

    /// <summary>
    /// This class is meant as a wrapper to a response object
    /// </summary>
    [DataContract( Namespace = "www.vendor.example" )]
    public class CBAPIResponse : CBAPIRequestResponseBase
    {
        /// <summary>
        /// Gets or sets the error text.
        /// </summary>
        /// <value>
        /// The error text.
        /// </value>
        [DataMember]
        public string ErrorText { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        [DataMember]
        public int ErrorCode { get; set; }
    }

    #endregion
}
