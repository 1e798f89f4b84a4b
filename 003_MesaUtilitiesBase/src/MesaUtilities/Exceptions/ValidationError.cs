using System.Runtime.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// Error codes the CB server answers with
    /// </summary>
    public enum MesaException
    {
        ValidationError = 1
    }

    /// <summary>
    /// A value the CB server refused
    /// </summary>
    [DataContract]
    public class ValidationError
    {
    }
}
