/*
 * Names a user, and optionally a group, for a timekeeper with no rate table entry. Every
 * constructor runs Init first, so any field not given a value is Guid.Empty or an empty string
 * rather than null.
 */
using System;

namespace MesaUtilities.RateTableModels {
    public class MissingTimekeeper {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public Guid GroupId { get; set; }
        public string GroupName { get; set; }

        public MissingTimekeeper() {
            Init();
        }

        public MissingTimekeeper(string userId, string userName, Guid? groupId = null, string groupName = "" ) {
            Init();

            // The user id arrives as a string and is turned into a Guid by NorleNiaBase.ParseGuid.
            UserId = NorleNiaBase.ParseGuid( userId );
            UserName = userName;

            // A null or Guid.Empty group leaves GroupId at the Guid.Empty set by Init;
            // groupId.HasValue already implies it is not null.
            if( groupId != null && groupId.HasValue && groupId.Value != Guid.Empty ) { //Is Group
                GroupId = groupId.Value;
            }

            // A null or empty name keeps the empty string from Init, so GroupName is never null
            // here.
            if( !String.IsNullOrEmpty( groupName ) ) {
                GroupName = groupName;
            }
        }

        public MissingTimekeeper(Guid userId, string userName ) {
            Init();

            UserId = userId;
            UserName = userName;
        }


        private void Init() {
            GroupId = Guid.Empty;
            GroupName = string.Empty;
            UserId = Guid.Empty;
            UserName = string.Empty;
        }
    }
}
