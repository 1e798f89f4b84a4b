/*
 * Pairs a user id and name with a named colour and its ARGB value as a data contract. ColorARGB is
 * a signed int, so an alpha of 0x80 or more gives a negative number; for example, 0xFF000000 is
 * -16777216.
 */
namespace Torlaro
{
    /// <summary>
    /// UserColor
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "www.Torlaro.com")]
    public class UserColor
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid UserId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ColorName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ColorARGB { get; set; }
    }
}
