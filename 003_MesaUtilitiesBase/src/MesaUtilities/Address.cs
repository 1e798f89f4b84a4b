/*
 * A plain five-field postal address, with every field a string that starts null.
 */
using System;

namespace MesaUtilities
{
    public class Address
    {
        public String Address1 { get; set; }
        public String Address2 { get; set; }
        public String City { get; set; }
        public String State { get; set; }
        public String Zipcode { get; set; }

        public Address()
        {
        }
    }
}
