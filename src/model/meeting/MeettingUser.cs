/*
 * A participants-list row whose account, login name and presenter flag are set once by the
 * constructor and have no setters afterwards.
 */
using System;

namespace pc_obtetia_collaboration.model.meeting {
    /// <summary>
    /// One row of the participants list.
    /// </summary>
    public class MeettingUser {
        public MeettingUser(String userAcount, String userLoginName, bool isPresentor) {
            this.userAcount = userAcount;
            this.userLoginName = userLoginName;
            this.isPresentor = isPresentor;
        }

        public String userAcount { get; }

        public String userLoginName { get; }

        public bool isPresentor { get; }
    }
}
