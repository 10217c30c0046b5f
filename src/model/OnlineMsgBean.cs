/*
 * Carries one online message exchanged between clients: a type code, the sender's account and
 * display name, and either a custom state or a room id, depending on the constructor. The
 * parameterless constructor lets JavaScriptSerializer build one when a JSON message is read.
 */
using System;

namespace pc_obtetia_collaboration.model {
    class OnlineMsgBean {
        public OnlineMsgBean() {
        }
        public OnlineMsgBean(String msgType, String accountId, String displayName, int customState) {
            this.msgType = msgType;
            this.accountId = accountId;
            this.displayName = displayName;
            this.customState = customState;
        }
        public OnlineMsgBean(String msgType, String accountId, String displayName, String roomId) {
            this.msgType = msgType;
            this.accountId = accountId;
            this.displayName = displayName;
            this.roomId = roomId;
        }

        public String msgType { get; set; }
        public String accountId { get; set; }
        public String displayName { get; set; }
        public int customState { get; set; }

        public String roomId { get; set; }
    }
}
