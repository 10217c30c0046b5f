using JCSDK.JCMediaChannel;
using System;

namespace pc_obtetia_collaboration.model {
    /// <summary>
    /// One row of the department member list, and one calling tile in the session window.
    /// </summary>
    public class MemberItem {
        public MemberItem(String imageSource, String userId, String userName, String platformImageSource, JCMediaChannelCustomState customState) {
            ImageSource = imageSource;
            UserId = userId;
            UserName = userName;
            PlatformImageSource = platformImageSource;
            CustomState = customState;
        }

        public String ImageSource { get; }

        public String UserId { get; }

        public String UserName { get; }

        public String PlatformImageSource { get; }

        public JCMediaChannelCustomState CustomState { get; }

        public Boolean IsSelected { get; set; }
    }
}
