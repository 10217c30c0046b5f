/*
 * Turns an enum value into text, using its Description attribute if the member has one and
 * otherwise the member name.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace pc_obtetia_collaboration.model {
    public static class EnumExtension {
        public static string ToDescription(this Enum val) {
            // The member is looked up by the name val.ToString() returns, so the value needs a
            // named member.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])val.GetType().GetMember(val.ToString())[0]
            .GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes.Single().Description : val.ToString();
        }
    }
}
