/*
 * Carries an entity's id and name as a pair of strings.
 */
namespace Models.ExagoReportModels
{
    public class EntityResponseModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
