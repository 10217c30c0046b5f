using System.Collections.Generic;

namespace pc_obtetia_collaboration.model.login {
    /// <summary>
    /// The result of the backend's account check: the signed-in user and the users of that user's
    /// department. Property names are the JSON keys.
    /// </summary>
    public class Result {
        public User helmetYcxz { get; set; }

        public List<User> userList { get; set; }
    }
}
