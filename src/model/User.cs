/*
 * Account record for one platform user: userAcount is the value matched against media channel ids
 * and participant ids, and realname, then userLoginName, supply the name shown for the user, while
 * the remaining fields are plain strings and ints.
 */
namespace pc_obtetia_collaboration.model {
    public class User {

        public User() {
        }

        public int id { get; set; }

        public string code { get; set; }

        /// <summary>
        /// 集乘通的账号
        /// </summary>
        public string userAcount { get; set; }

        public string userLoginName { get; set; }

        public string password { get; set; }

        public int type { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }

        public string userDept { get; set; }

        public string createTime { get; set; }

        public string createBy { get; set; }

        public string deptId { get; set; }

        public string deptName { get; set; }

        public string updateTime { get; set; }

        public string updateBy { get; set; }

        public string isBangding { get; set; }

        public string realname { get; set; }
    }
}
