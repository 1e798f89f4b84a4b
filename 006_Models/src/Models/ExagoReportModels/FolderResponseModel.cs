/*
 * Pairs a folder's id and name with an ExagoFolderStatus value.
 */
namespace Models.ExagoReportModels
{
    public class FolderResponseModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ExagoFolderStatus Status { get; set; }
    }
}
