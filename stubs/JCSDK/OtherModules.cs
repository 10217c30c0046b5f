// Stand-in for the cloud video SDK's message channel, storage, group, doodle and account modules.
// The app creates them (and implements their callbacks) but never calls into them, so they only
// exist; with no peers and no cloud storage none of their callbacks is ever raised.
using System.Collections.Generic;

namespace JCSDK.JCMessageChannel
{
    public enum JCMessageChannelReason
    {
    }

    public class JCMessageChannelItem
    {
    }

    public class JCMessageChannelConversation
    {
    }

    public interface JCMessageChannelCallback
    {
        void onMessageSendUpdate(JCMessageChannelItem message);
        void onMessageRecv(JCMessageChannelItem message);
        void onRefreshConversation(int operationId, bool result, List<JCMessageChannelConversation> conversations, JCMessageChannelReason reason, long updateTime, string refreshServerUid);
        void onFetchMessageResult(int operationId, bool result, JCMessageChannelReason reason);
        void onMarkReadResult(int operationId, bool result, JCMessageChannelReason reason);
        void onMarkRecvResult(int operationId, bool result, JCMessageChannelReason reason);
        void onReceiveMarkRecv(string serverUid, long serverMessageId);
        void onReceiveMarkRead(string serverUid, long serverMessageId);
        void onMessageListRecv(List<JCMessageChannelItem> messageList);
        void onDrawbackMessageResult(int operationId, bool result, JCMessageChannelReason reason);
    }

    public class JCMessageChannel
    {
        public static JCMessageChannel create(JCClient.JCClient client, JCMessageChannelCallback callback)
        {
            return new JCMessageChannel();
        }

        public static void destroy()
        {
        }
    }
}

namespace JCSDK.JCStorage
{
    public class JCStorageItem
    {
    }

    public interface JCStorageCallback
    {
        void onFileUpdate(JCStorageItem item);
        void onFileResult(JCStorageItem item);
    }

    public class JCStorage
    {
        public static JCStorage create(JCClient.JCClient client, JCStorageCallback callback)
        {
            return new JCStorage();
        }

        public static void destroy()
        {
        }
    }
}

namespace JCSDK.JCGroup
{
    public enum JCGroupReason
    {
    }

    public class JCGroupItem
    {
    }

    public class JCGroupMember
    {
    }

    public interface JCGroupCallback
    {
        void onFetchGroups(int operationId, bool result, JCGroupReason reason, List<JCGroupItem> groups, long updateTime, long baseTime, bool fullUpdate);
        void onFetchGroupInfo(int operationId, bool result, JCGroupReason reason, JCGroupItem groupItem, List<JCGroupMember> members, long updateTime, long baseTime, bool fullUpdate);
        void onGroupListChange(List<JCGroupItem> groups, long updateTime, long baseTime);
        void onGroupInfoChange(string groupId, List<JCGroupMember> members, long updateTime, long baseTime);
        void onCreateGroup(int operationId, bool result, JCGroupReason reason, JCGroupItem groupItem, long updateTime, long baseTime);
        void onUpdateGroup(int operationId, bool result, JCGroupReason reason, string groupId);
        void onDissolveGroup(int operationId, bool result, JCGroupReason reason, string groupId);
        void onLeaveGroup(int operationId, bool result, JCGroupReason reason, string groupId);
        void onDealMembers(int operationId, bool result, JCGroupReason reason, string groupId);
        void onUpdateGroupComment(int operationId, bool result, JCGroupReason reason, string groupId);
        void onSetGroupDnd(int operationId, bool result, JCGroupReason reason, string groupId);
    }

    public class JCGroup
    {
        public static JCGroup create(JCClient.JCClient client, JCGroupCallback callback)
        {
            return new JCGroup();
        }

        public static void destroy()
        {
        }
    }
}

namespace JCSDK.JCDoodle
{
    public class JCDoodleAction
    {
    }

    public interface JCDoodleCallback
    {
        void onDoodleActionGenerated(JCDoodleAction doodleAction);
    }

    public class JCDoodle
    {
        public static JCDoodle Create(JCDoodleCallback callback)
        {
            return new JCDoodle();
        }

        public static void Destroy()
        {
        }
    }
}

namespace JCSDK.JCAccount
{
    public enum JCAccountReason
    {
    }

    public class JCAccountItem
    {
    }

    public class JCAccountContact
    {
    }

    public interface JCAccountCallback
    {
        void onQueryUserStatusResult(int operationId, bool result, List<JCAccountItem> accountItemList);
        void onQueryServerUidResult(int operationId, bool result, Dictionary<string, string> serverUidList);
        void onQueryUserIdResult(int operationId, bool result, Dictionary<string, string> userIdList);
        void onRefreshContacts(int operationId, bool result, List<JCAccountContact> contactList, long updateTime, bool fullUpdate);
        void onDealContact(int operationId, bool result, JCAccountReason reason);
        void onContactsChange(List<JCAccountContact> contactList);
        void onSetContactDnd(int operationId, bool result, JCAccountReason reason);
    }

    public class JCAccount
    {
        public static JCAccount create(JCAccountCallback callback)
        {
            return new JCAccount();
        }
    }
}
