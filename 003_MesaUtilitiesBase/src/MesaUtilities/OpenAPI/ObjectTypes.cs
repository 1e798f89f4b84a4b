namespace MesaUtilities
{
    /// <summary>
    /// Object types that trust checks use
    /// </summary>
    public static class ObjectTypes
    {
        public const int Contact = ContactFields.ObjectType;
        public const int TrustCheck = (int)CBConvert.ObjectType.Check;
        public const int Matter = MatterFields.ObjectType;
    }
}
