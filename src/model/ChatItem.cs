/*
 * Holds one chat line for display: who sent it and whether it is the local user's, its shown and
 * original text, a long timestamp, and presentation values such as alignment, colours, visibility
 * and avatar sources, all kept as strings.
 */
using System;
using System.Windows;

namespace pc_obtetia_collaboration.model {
    public class ChatItem {
        public ChatItem() {
        }
        public Boolean IsSelf { get; set; }

        public String UserId { get; set; }

        public String DisplayName { get; set; }

        public String ImageSourceLeft { get; set; }

        public String ImageSourceRight { get; set; }

        public String HorizontalContentAlignment { get; set; }

        public String Content { get; set; }

        public String OriginalContent { get; set; }

        public String Background { get; set; }

        public String Foreground { get; set; }

        public String Visibility { get; set; }

        public long TimeMillis { get; set; }
    }
}
