using System;

namespace pc_obtetia_collaboration.model.main {
    /// <summary>
    /// A member of a listed session. The overflow entry has no userId and counts the members it
    /// folds in with More.
    /// </summary>
    public class MeettingMember {
        public MeettingMember(String userId, String userLoginName, String shortName) : this(userId, userLoginName, shortName, 0) {
        }

        public MeettingMember(String userId, String userLoginName, String shortName, int more) {
            UserId = userId;
            UserLoginName = userLoginName;
            ShortName = shortName;
            More = more;
        }

        public String UserId { get; }

        public String UserLoginName { get; }

        public String ShortName { get; }

        public int More { get; }
    }
}
