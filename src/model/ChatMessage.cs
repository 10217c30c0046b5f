/*
 * Plain property bag for one chat message: sender id and display name, text and message type,
 * direction, a date string, a numeric state and custom role, and a uuid.
 */
namespace pc_obtetia_collaboration.model {
    public class ChatMessage {
        public int customRole {
            get; set;
        }
        public string date {
            get; set;
        }
        public string direction {
            get; set;
        }
        public string displayName {
            get; set;
        }
        public string msg {
            get; set;
        }
        public string msgType {
            get; set;
        }
        public int state {
            get; set;
        }
        public string userId {
            get; set;
        }
        public string uuid {
            get; set;
        }


        public ChatMessage() {
        }
    }
}
