/*
 * Plain holder pairing a user's id with a user name.
 */
using System;

namespace Models
{
    public class ActiveUser
    {
        public ActiveUser() { }

        //Member Properties
        public Guid UserId { get; set; }

        public string UserName { get; set; }

    }
}
