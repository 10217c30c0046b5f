using System;
using System.Collections.ObjectModel;

namespace pc_obtetia_collaboration.model.main {
    /// <summary>
    /// One running session in the list: its host, start time and members.
    /// </summary>
    public class MeettingListItem {
        public MeettingListItem(String hostUserAcount, String hostName, String startTime, ObservableCollection<MeettingMember> members) {
            HostUserAcount = hostUserAcount;
            HostName = hostName;
            StartTime = startTime;
            Members = members;
        }

        public String HostUserAcount { get; }

        public String HostName { get; }

        public String StartTime { get; }

        public ObservableCollection<MeettingMember> Members { get; }
    }
}
