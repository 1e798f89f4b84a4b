namespace MesaUtilities
{
    /// <summary>
    /// Object types that field information is asked for
    /// </summary>
    public enum FieldsRequest
    {
        Case = MatterFields.ObjectType
    }
}
