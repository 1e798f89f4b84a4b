namespace Domain
{
    /// <summary>
    /// Pairs a remote method name with how its parameters are sent.
    /// </summary>
    public class RequestMethod
    {
        /// <summary>
        /// Gets or sets the remote method name.
        /// </summary>
        /// <value>
        /// The name of the method.
        /// </value>
        public string MethodName { get; set; }

        /// <summary>
        /// Gets or sets the type of the request.  (Post or Get),  Post will pass parameters in the body, Get will pass parameters as Get Params
        /// </summary>
        /// <value>
        /// The type of the request.
        /// </value>
        public RequestType RequestType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestMethod"/> class.
        /// </summary>
        public RequestMethod()
        {
            // A parameterless instance defaults to Get, and MethodName stays null until it is set.
            RequestType = RequestType.Get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestMethod" /> class.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="requestType">Type of the request.</param>
        public RequestMethod(string methodName, RequestType requestType)
        {
            // Both values are stored as given.
            MethodName = methodName;
            RequestType = requestType;
        }
    }
}
