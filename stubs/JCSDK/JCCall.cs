// Stand-in for the cloud video SDK's one-to-one call module. The app creates it but never places or
// answers a call, and with no peers nobody calls in, so it never has a call item.
namespace JCSDK.JCCall
{
    public enum JCCallState
    {
        kJCCallStateEstablished
    }

    public enum JCCallReason
    {
    }

    public interface JCCallCallback
    {
        void onCallItemAdd(JCCallItem item);
        void onCallItemRemove(JCCallItem item, JCCallReason reason);
        void onCallItemUpdate(JCCallItem item, JCCallItem.ChangeParam changeParam);
        void onMessageReceive(string type, string content, JCCallItem item);
        void onMissedCallItem(JCCallItem item);
        void onDtmfReceived(JCCallItem item, JCCall.DtmfValue value);
    }

    public class JCCallItem
    {
        public class ChangeParam
        {
        }

        public string userId { get; }
        public JCCallState state { get; }
    }

    public class JCCall
    {
        public enum DtmfValue
        {
        }

        public static JCCall create(JCClient.JCClient client, JCMediaDevice.JCMediaDevice mediaDevice, JCCallCallback callback)
        {
            return new JCCall();
        }

        public static void destroy()
        {
            // No call is ever open, so there is nothing to end.
        }

        /// <summary>No call is ever placed, so there is no active one.</summary>
        public JCCallItem getActiveCallItem()
        {
            return null;
        }
    }
}
