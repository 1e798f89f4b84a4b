namespace MesaUtilities
{
    /// <summary>
    /// Indicates if an exception should be recorded or logged.
    /// </summary>
    public interface IConditionalLogException
    {
        /// <summary>
        /// Indicates if this exception should be logged or recorded. If this returns true, the exception should be logged. 
        /// If it returns false, the exception must not be logged.
        /// </summary>
        bool ShouldLog { get;}
    }

}
