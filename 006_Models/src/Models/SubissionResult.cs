/*
 * Returns a message with a flag telling whether it reports an error.
 */
namespace Models
{
    public class SubissionResult
    {
        public string Message { get; set; }

        public bool IsError { get; set; }
    }
}
