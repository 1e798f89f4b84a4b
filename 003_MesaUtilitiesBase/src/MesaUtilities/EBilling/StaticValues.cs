namespace MesaUtilities
{
    public static class StaticValues
    {
        /// <summary>
        /// E-billing key levels of the LEDES 98BI layout: the invoice's fields, or the timekeeper's (read through the billing entries)
        /// </summary>
        public static class TokenType
        {
            public const int Timeslip = (int)Mesa.ObjectType.Invoice;
            public const int Attorney = (int)Mesa.ObjectType.Timecard;
        }
    }
}
