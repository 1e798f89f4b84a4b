namespace Models
{
    /// <summary>
    /// The answer of a file explorer action
    /// </summary>
    public class FileExplorerResponse
    {
        /// <summary>
        /// The error text of the action. The class carries no other result.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
