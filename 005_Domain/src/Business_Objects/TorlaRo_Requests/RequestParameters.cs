using System.Runtime.Serialization;

namespace Domain
{
    /// <summary>
    /// The parameters of a request or the values of a response, in order
    /// </summary>
    [DataContract( Namespace = "www.vendor.example" )]
    public class RequestParameters
    {
        [DataMember]
        public object[] parms;

        public RequestParameters()
        {
            parms = new object[0];
        }

        public RequestParameters( int count )
        {
            parms = new object[count];
        }

        /// <summary>
        /// Sets the parameter at the index
        /// </summary>
        public void Set( int index, object value )
        {
            parms[index] = value;
        }
    }
}
