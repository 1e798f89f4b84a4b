namespace MesaUtilities
{
    /// <summary>
    /// Item types of the trust check (check, object type 61) fields
    /// </summary>
    public static class TrustCheckFields
    {
        public const int Voided = (int)Check.Variable.Voided;
        public const int TrustTransaction = (int)Check.Variable.TrustTransaction;
    }
}
