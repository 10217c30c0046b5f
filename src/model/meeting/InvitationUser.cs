using System;

namespace pc_obtetia_collaboration.model.meeting {
    /// <summary>
    /// One row of the invite list. status is the button's text, and enable whether it can be pressed.
    /// </summary>
    public class InvitationUser {
        public InvitationUser(String userAcount, String userLoginName, String status, bool enable) {
            this.userAcount = userAcount;
            this.userLoginName = userLoginName;
            this.status = status;
            this.enable = enable;
        }

        public String userAcount { get; }

        public String userLoginName { get; }

        public String status { get; set; }

        public bool enable { get; set; }
    }
}
