/*以下为 JC 平台代码，请勿修改*/
using JCSDK.JCAccount;
using JCSDK.JCCall;
using JCSDK.JCClient;
using JCSDK.JCDoodle;
using JCSDK.JCGroup;
using JCSDK.JCMediaChannel;
using JCSDK.JCMediaDevice;
using JCSDK.JCMessageChannel;
using JCSDK.JCStorage;
using pc_obtetia_collaboration.model;
using pc_obtetia_collaboration.model.frozen;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace JCSample.JCWrapper
{
    /// <summary>
    /// Holds one process-wide instance, obtained through Shared(), that owns the SDK client and the
    /// modules built on it, and that also receives their callbacks. Initialize creates the client
    /// first and the modules afterwards. destroy tears them down again, and isInited and the module
    /// properties read the fields these two methods set. The send methods build protocol messages:
    /// either JSON-serialized OnlineMsgBean objects sent as online messages to one account, or
    /// typed strings sent over the media channel. Most SDK callbacks are passed to a matching
    /// public delegate field and recorded in a bounded in-memory log.
    /// </summary>
    class JCManager : JCClientCallback, JCMediaDeviceCallback, JCCallCallback, JCMediaChannelCallback, JCMessageChannelCallback, JCStorageCallback, JCGroupCallback, JCDoodleCallback, JCAccountCallback
    {
        /// <summary>
        /// Read from application settings when the class is first used. Initialize reads this field
        /// at call time, so a value assigned here before Initialize is the one handed to the
        /// client. A null or empty value is replaced there by a fixed literal.
        /// </summary>
        public static string appkey = pc_obtetia_collaboration.Properties.Settings.Default.AppKey;
        /// <summary>
        /// Single instance handed out by Shared(). destroy does not clear it, so a later Initialize
        /// on the same object creates the modules again.
        /// </summary>
        private static JCManager _manager;
        /// <summary>
        /// Non-null from a successful Initialize until destroy. isInited and every online-message
        /// send method depend on it.
        /// </summary>
        private JCClient _client;
        /// <summary>
        /// Passed to the call and media-channel modules when they are created, so it must exist
        /// before either of them.
        /// </summary>
        private JCMediaDevice _mediaDevice;
        private JCCall _call;
        private JCMediaChannel _mediachannel;
        private JCMessageChannel _messagechannel;
        private JCGroup _group;
        private JCStorage _storage;
        private JCDoodle _doodle;
        private JCAccount _account;
        /// <summary>
        /// Created at the end of Initialize and released in destroy through a null-conditional
        /// call. Unlike the SDK module fields, destroy does not set it back to null.
        /// </summary>
        private JCMediaCustomDeal _customDeal;

        /// <summary>
        /// Read-only views of the module fields. They return null before Initialize, after a failed
        /// Initialize and after destroy, so callers must check isInited or handle null.
        /// </summary>
        public JCMediaChannel MediaChannel { get { return _mediachannel; } }
        public JCMessageChannel messageChannel { get { return _messagechannel; } }
        public JCStorage storage { get { return _storage; } }
        public JCGroup group { get { return _group; } }
        public JCClient client { get { return _client; } }
        public JCMediaDevice mediaDevice { get { return _mediaDevice; } }
        public JCCall call { get { return _call; } }
        public JCAccount account { get { return _account; } }

        /** PSTN 模式 */
        private bool _pstnMode;
        /// <summary>
        /// Plain read-write flag: the getter and setter only return and store the backing field.
        /// </summary>
        public bool PstnMode
        {
            get { return _pstnMode; }
            set { _pstnMode = value; }
        }

        /// <summary>
        /// Exposes the doodle module, which Initialize creates from this callback object without
        /// the client.
        /// </summary>
        public JCDoodle Doodle
        {
            get { return _doodle; }
        }

        /// <summary>
        /// Private, so instances come only from Shared().
        /// </summary>
        private JCManager()
        {

        }

        /// <summary>
        /// Creates the instance lazily on the first call and returns that same object on every
        /// later call. Creating it does not start the SDK; Initialize must still be called.
        /// </summary>
        public static JCManager Shared()
        {
            if (_manager != null)
                return _manager;
            _manager = new JCManager();
            return _manager;
        }

        /** 判断zmf 的sdk 是否已经初始化 */
        public bool isInited
        {
            get
            {
                // Tracks only the client field. Initialize sets it before creating the other
                // modules and clears it again when creation reports Unknown. destroy nulls it
                // together with the module fields. So true means every module field was assigned
                // by the last Initialize.
                return _client != null;
            }
        }

        /**
        * <pre>
        * initialize
        * 初始化平台
        * 
        * @param app 主程序window
        * @return
        * </pre>
        */
        public bool Initialize(System.Windows.Application app)
        {
            // 创建平台对象
            JCClient.CreateParam param = new JCClient.CreateParam();
            // The SDK info and log directories are in the current user's Documents folder.
            // Verbose level makes the SDK write its most detailed log output there.
            param.sdkInfoDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Juphoon\\JCSample";
            // The log directory is a subfolder of the info directory, so both sit under the same
            // Documents-based root.
            param.sdkLogDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Juphoon\\JCSample\\log";
            param.sdkLogLevel = JCLogLevel.JCClientLevelVerbose;
            // Passes the application object and this manager, as the client callback, to the SDK.
            // If the configured key is null or empty, a fixed literal string is passed instead.
            _client = JCClient.create(app, string.IsNullOrEmpty(appkey) ? "YOUR_APP_KEY" : appkey, this, param);

            // An Unknown state right after create is treated as failure. The client is destroyed,
            // no other module is created and false is returned.
            if (_client.state == JCClientState.JCClientStateUnknown)
            {
                // Both the static destroy and the field reset are needed. The reset keeps isInited
                // false, and a later call to Initialize creates a fresh client.
                JCClient.destroy();
                _client = null;
                return false;
            }

            // Creation order matters. The media device is created before the call and
            // media-channel modules because both take it as an argument, and all three take the
            // client created above.
            _mediaDevice = JCMediaDevice.create(_client, this);
            _call = JCCall.create(_client, _mediaDevice, this);
            _mediachannel = JCMediaChannel.create(_client, _mediaDevice, this);

            // Message channel, storage and group take only the client, so their relative order
            // here is free.
            _messagechannel = JCMessageChannel.create(_client, this);


            _storage = JCStorage.create(_client, this);
            _group = JCGroup.create(_client, this);
            // The doodle and account modules are created from this callback object alone, without
            // the client.
            _doodle = JCDoodle.Create(this);
            _account = JCAccount.create(this);

            // Each successful Initialize replaces the list, so entries from an earlier cycle are
            // dropped. addLog expects the list to exist, and its first call comes right below.
            _logs = new List<string>();

            _customDeal = new JCMediaCustomDeal();
            addLog("*initialize");
            return true;
        }

        /**
        * <pre>
        * destroy 销毁平台
        * </pre>
        */
        public void destroy()
        {
            // Released before the client check, so it runs even when the client was never created.
            // The null-conditional call covers destroy being called before any Initialize.
            _customDeal?.destroy();

            // Teardown happens only when a client exists, so a second destroy, or one after a
            // failed Initialize, stops here. The modules go first, then the media device they were
            // built on, and the client goes last, the reverse of creation in Initialize.
            if (_client != null)
            {
                // Logged before teardown. The log list itself survives destroy, so getNowLogs
                // still returns the history afterwards.
                addLog("*destroy");
                JCCall.destroy();
                JCMediaChannel.destroy();
                JCMessageChannel.destroy();
                JCStorage.destroy();
                JCGroup.destroy();
                JCDoodle.Destroy();
                JCMediaDevice.destroy();
                JCClient.destroy();
                // Clearing every module field makes the properties return null and isInited report
                // false once teardown is done.
                _client = null;
                _mediaDevice = null;
                _call = null;
                _mediachannel = null;
                _messagechannel = null;
                _storage = null;
                _group = null;
                _doodle = null;
                _account = null;
            }
        }

        /** 发送通话邀请在线消息给接收方
         *
         * </p>扩展协议进行约定
         *
         * 传入的 targetAccountId 为对方的账号 accountId。1 对 1 视频只需要传入 targetAccountId 为在线消息的目标对方用户的 accountId，表示把会议邀请发送给该对方服务器用户。
         */
        public void sendAccountCallMessage(string accountId)
        {
            Console.WriteLine($"JCMAnager sendAccountCallMessage:8888 accountId = {accountId}");
            // Builds the invitation from type code 8888, the local user id, the display name, and
            // the local user id again as the fourth value. The bean is serialized to JSON and sent
            // as an online message to the given account. Requires a successful Initialize, since
            // _client is read without a null check.
            OnlineMsgBean bean = new OnlineMsgBean("8888", _client.userId, _client.displayName, _client.userId);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(accountId, jsonStr);
        }

        /** 发送挂断通话在线消息给接收方
         * </p>扩展协议进行约定
         *
         * 传入的 targetAccountId 为对方的账号 accountId。1 对 1 视频只需要传入 targetAccountId 为在线消息的目标对方用户的 accountId，表示把会议邀请发送给该对方服务器用户。
         */
        public void sendAccountHangupMessage(string accountId)
        {
            Console.WriteLine($"JCMAnager sendAccountHangupMessage:10001 accountId = {accountId}");
            // Same payload layout as the call invitation; only the type code 10001 differs.
            OnlineMsgBean bean = new OnlineMsgBean("10001", _client.userId, _client.displayName, _client.userId);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(accountId, jsonStr);
        }

        /** 发送取消通话在线消息给接收方
        * </p>扩展协议进行约定
        *
        * 传入的 targetAccountId 为对方的账号 accountId。1 对 1 视频只需要传入 targetAccountId 为在线消息的目标对方用户的 accountId，表示把会议邀请发送给该对方服务器用户。
        */
        public void sendCancelAccountCallMessage(string accountId)
        {
            Console.WriteLine($"JCMAnager sendAccountHangupMessage:10003 accountId = {accountId}");
            // Same payload layout as the call invitation, with type code 10003.
            OnlineMsgBean bean = new OnlineMsgBean("10003", _client.userId, _client.displayName, _client.userId);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(accountId, jsonStr);
        }

        /** 发送选择对象邀请在线消息给接收方
        * </p> 扩展协议进行约定
        * 
        */
        public void sendInvitationMessage(string groupId, string targetAccountId)
        {
            Console.WriteLine($"JCMAnager sendInvitationMessage:20000 groupId = {groupId}, targetAccountId = {targetAccountId}");
            // Here the fourth value is the group id rather than the sender's id, and the message
            // goes to targetAccountId. The group id therefore travels inside the JSON payload.
            OnlineMsgBean bean = new OnlineMsgBean("20000", _client.userId, _client.displayName, groupId);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(targetAccountId, jsonStr);
        }

        /** 发送登出在线消息给接收方
         * </p>扩展协议进行约定
         */
        public void sendAccountLogoutMessage(string accountId)
        {
            Console.WriteLine($"JCMAnager sendAccountLogoutMessage:50002");
            // The fourth argument here is the integer 32768 rather than a string id. The message
            // is sent to the account passed in.
            OnlineMsgBean bean = new OnlineMsgBean("50002", _client.userId, _client.displayName, 32768);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(accountId, jsonStr);
        }

        /** 发送打开画板消息在线消息给接收方
        * </p>扩展协议进行约定
        */
        public void sendDoodleOnMessage()
        {
            Console.WriteLine($"JCMAnager sendDoodleOnMessage:40002");
            // Unlike the online-message methods, doodle and frozen-image notices go over the media
            // channel as a type code plus a content string. Here the content is the fixed string
            // "0000" and the third argument is null, while the annotation-permission methods below
            // pass a user id there. Requires the media channel created by Initialize.
            _mediachannel.sendMessage("40002", "0000", null);
        }

        /** 发送关闭画板在线消息给接收方
        * </p>扩展协议进行约定
        */
        public void sendDoodleOffMessage()
        {
            Console.WriteLine($"JCMAnager sendDoodleOffMessage:40003");
            // Counterpart of the open notice; only the type code 40003 differs.
            _mediachannel.sendMessage("40003", "0000", null);
        }

        /** 发送画笔冻结消息给对方
        * </p>扩展协议进行约定
        */
        public void sendRequestFrozenOnMessage(string fromUserId)
        {
            Console.WriteLine($"JCMAnager sendRequestFrozenOnMessage:60001 fromUserId = {fromUserId}");
            // Passes fromUserId as the third argument, the one the doodle notices leave null.
            _mediachannel.sendMessage("60001", "0000", fromUserId);
        }

        /** 发送开启画笔冻结消息给对方
        * </p>扩展协议进行约定
        */
        public void sendAcceptFrozenOnMessage(string fromUserId)
        {
            Console.WriteLine($"JCMAnager sendAcceptFrozenOnMessage:60002 fromUserId = {fromUserId}");
            // The content here is readable text rather than the fixed "0000" string used by the
            // other channel messages. fromUserId again fills the third argument.
            _mediachannel.sendMessage("60002", "你被授予标注权限", fromUserId);
        }

        /** 发送拒绝画笔冻结消息给对方
        * </p>扩展协议进行约定
        */
        public void sendRejectFrozenOnMessage(string displayName, string fromUserId)
        {
            Console.WriteLine($"JCMAnager sendRejectFrozenOnMessage:60003 displayName = {displayName}, groupId = {fromUserId}");
            // The display name is interpolated into the content text, so the rejecting user's name
            // travels inside the message body itself.
            _mediachannel.sendMessage("60003", $"{displayName}拒绝标注权限申请", fromUserId);
        }

        /** 发送切换为前置摄像头消息给对方
        * </p>扩展协议进行约定
        */
        public void sendCameraPlusMessage(string targetAccountId, string groupId)
        {
            Console.WriteLine($"JCMAnager sendCameraPlusMessage:30001 targetAccountId = {targetAccountId}, groupId = {groupId}");
            // Camera-switch notices use the online-message path, with the group id as the fourth
            // value and the target account as recipient. The two camera methods differ only in
            // type code: 30001 here, 30002 below.
            OnlineMsgBean bean = new OnlineMsgBean("30001", _client.userId, _client.displayName, groupId);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(targetAccountId, jsonStr);
        }

        /** 发送切换为后置摄像头对方
        * </p>扩展协议进行约定
        */
        public void sendCameraReduceMessage(string targetAccountId, string groupId)
        {
            Console.WriteLine($"JCMAnager sendCameraReduceMessage:30002 targetAccountId = {targetAccountId}, groupId = {groupId}");
            // Identical to the front-camera notice except for type code 30002.
            OnlineMsgBean bean = new OnlineMsgBean("30002", _client.userId, _client.displayName, groupId);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(bean);
            _client.sendOnlineMessage(targetAccountId, jsonStr);
        }

        /** 发送冻结图片消息给对方
        * </p>扩展协议进行约定
        */
        public void sendFrozenOnMessage(string picturePath, string pictureName)
        {
            Console.WriteLine($"JCMAnager sendFrozenOnMessage:70001 picturePath = {picturePath}, pictureName = {pictureName}");
            // The picture path and name are packed into a FrozenMessage and serialized to JSON.
            // That JSON becomes the content of a media-channel message with type code 70001 and a
            // null third argument.
            FrozenMessage msg = new FrozenMessage(picturePath, pictureName);
            var ser = new JavaScriptSerializer();
            var jsonStr = ser.Serialize(msg);
            _mediachannel.sendMessage("70001", jsonStr, null);
        }

        /** 发送关闭冻结图片消息给对方
        * </p>扩展协议进行约定
        */
        public void sendFrozenOffMessage()
        {
            Console.WriteLine($"JCMAnager sendFrozenOffMessage:70002");
            // Counterpart of the frozen-image notice. It carries only the fixed "0000" string and
            // no picture data.
            _mediachannel.sendMessage("70002", "0000", null);
        }

        /** 日志变量 */
        private List<string> _logs;
        /// <summary>
        /// Joins the retained entries oldest first, one per line through AppendLine, so the result
        /// has at most 100 lines. Returns an empty string before the first Initialize, when the
        /// list has not been created yet.
        /// </summary>
        public string getNowLogs()
        {
            if (_logs == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            foreach (var log in _logs)
            {
                sb.AppendLine(log);
            }

            return sb.ToString();
        }

        private void addLog(string log)
        {
            // Caps the list at 100 entries by dropping the oldest before adding. Example: with 100
            // entries held, the 101st call removes entry 1 and appends, leaving entries 2 to 101.
            // The count never exceeds 100.
            if (_logs.Count >= 100)
            {
                _logs.RemoveAt(0);
            }
            _logs.Add(log);

            // The new entry is pushed to the dgJCLog listener, if one is attached, only after it
            // has been stored.
            if (dgJCLog != null)
            {
                dgJCLog(log);
            }
        }
        #region // 事件区

        /// <summary>
        /// With no login delegate attached, the method returns early, so the event is neither
        /// forwarded nor logged; most callbacks below follow this pattern. The delegate runs before
        /// addLog, so an exception thrown from it keeps the event out of the log.
        /// </summary>
        public void onLogin(bool result, JCClientReason reason)
        {
            if (dgOnLogin == null)
            {
                return;
            }

            dgOnLogin(result, reason);
            addLog(String.Format("*onLogin result:{0} reason:{1}", result, reason));
        }

        /// <summary>
        /// Logout follows the same forward-then-log pattern, keyed on dgOnLogout.
        /// </summary>
        public void onLogout(JCClientReason reason)
        {
            if (dgOnLogout == null)
            {
                return;
            }

            dgOnLogout(reason);
            addLog(String.Format("*onLogout reason:{0}", reason));
        }

        /// <summary>
        /// Both the new and the previous client state are forwarded and written into the log line.
        /// </summary>
        public void onClientStateChange(JCClientState state, JCClientState oldState)
        {
            if (dgOnClientStateChange == null)
            {
                return;
            }

            dgOnClientStateChange(state, oldState);
            addLog(String.Format("*onClientStateChange state:{0} oldState:{1}", state, oldState));
        }

        /// <summary>
        /// Unlike most callbacks, this one logs the send result whether or not a delegate is
        /// attached; only the forwarding is conditional.
        /// </summary>
        public void onOnlineMessageSendResult(int operationId, bool result)
        {
            if (dgOnOnlineMessageSendResult != null)
            {
                dgOnOnlineMessageSendResult(operationId, result);
            }

            addLog(String.Format("*onOnlineMessageSendResult operationId:{0} result:{1}", operationId, result));
        }

        /// <summary>
        /// The content string is forwarded as received; this class does not parse the JSON.
        /// </summary>
        public void onOnlineMessageReceive(string userId, string content)
        {
            if (dgOnOnlineMessageReceive == null)
            {
                return;
            }

            dgOnOnlineMessageReceive(userId, content);
            addLog("*onOnlineMessageReceive userId:" + userId + " content:" + content);
        }

        /// <summary>
        /// Media-device notifications have no delegate here; they are only logged.
        /// </summary>
        public void onCameraUpdate()
        {
            addLog(string.Format("*onCameraUpdate"));
        }

        /// <summary>
        /// The log line records the canvas's video source, so render events can be matched to a
        /// stream in the log.
        /// </summary>
        public void onRenderReceived(JCMediaDeviceVideoCanvas canvas)
        {
            addLog(string.Format("*onRenderReceived {0}", canvas.videoSource));
        }

        public void onRenderStart(JCMediaDeviceVideoCanvas canvas)
        {
            addLog(string.Format("*onRenderStart {0}", canvas.videoSource));
        }

        /// <summary>
        /// Call-module events forward the call item and then log its userId. Logging reads
        /// item.userId only after the delegate has returned.
        /// </summary>
        public void onCallItemAdd(JCCallItem item)
        {
            if (dgOnCallItemAdd == null)
            {
                return;
            }

            dgOnCallItemAdd(item);
            addLog(string.Format("*onCallItemAdd {0}", item.userId));
        }

        /// <summary>
        /// The removal reason is forwarded to the delegate but not written to the log.
        /// </summary>
        public void onCallItemRemove(JCCallItem item, JCCallReason reason)
        {
            if (dgOnCallItemRemove == null)
            {
                return;
            }

            dgOnCallItemRemove(item, reason);
            addLog(string.Format("*onCallItemRemove {0}", item.userId));
        }

        /// <summary>
        /// The change details go to the delegate only; the log records just the user id.
        /// </summary>
        public void onCallItemUpdate(JCCallItem item, JCCallItem.ChangeParam changeParam)
        {
            if (dgOnCallItemUpdate == null)
            {
                return;
            }

            dgOnCallItemUpdate(item, changeParam);
            addLog(string.Format("*onCallItemUpdate {0}", item.userId));
        }

        /// <summary>
        /// Call-module overload of onMessageReceive, distinguished from the media-channel overload
        /// further down by its JCCallItem parameter. It goes to dgOnCallMessageReceive instead of
        /// dgOnMessageReceive.
        /// </summary>
        public void onMessageReceive(string type, string content, JCCallItem item)
        {
            if (dgOnCallMessageReceive == null)
            {
                return;
            }

            dgOnCallMessageReceive(type, content, item);
            addLog(string.Format("*onMessageReceive {0} type:{1} content:{2}", item.userId, type, content));
        }

        /// <summary>
        /// Missed calls have no delegate; they are only logged.
        /// </summary>
        public void onMissedCallItem(JCCallItem item)
        {
            addLog(string.Format("*onMissedCallItem {0}", item.userId));
        }

        /// <summary>
        /// The DTMF value is forwarded but not logged; the log holds only the user id.
        /// </summary>
        public void onDtmfReceived(JCCallItem item, JCCall.DtmfValue value)
        {
            if (dgOnCallDtmfReceive == null)
            {
                return;
            }

            dgOnCallDtmfReceive(item, value);
            addLog(string.Format("*onDtmfReceived {0}", item.userId));
        }

        /// <summary>
        /// Media-channel events follow the same pattern: forward to the matching delegate if one is
        /// set, then log.
        /// </summary>
        public void onMediaChannelStateChange(JCMediaChannelState state, JCMediaChannelState oldState)
        {
            if (dgOnMediaChannelStateChange == null)
            {
                return;
            }

            dgOnMediaChannelStateChange(state, oldState);
            addLog(string.Format("*onMediaChannelStateChange state:{0} oldState:{1}", state, oldState));
        }

        /// <summary>
        /// The property change is forwarded in full, but the log line carries no details of it.
        /// </summary>
        public void onMediaChannelPropertyChange(JCMediaChannel.PropChangeParam propChangeParam)
        {
            if (dgOnMediaChannelPropertyChange == null)
            {
                return;
            }

            dgOnMediaChannelPropertyChange(propChangeParam);
            addLog(string.Format("*onMediaChannelPropertyChange"));
        }

        /// <summary>
        /// The join result, reason and channel id are all forwarded and logged.
        /// </summary>
        public void onJoin(bool result, JCMediaChannelReason reason, string channelId)
        {
            if (dgOnJoin == null)
            {
                return;
            }

            dgOnJoin(result, reason, channelId);
            addLog(string.Format("*onJoin result:{0} reason:{1} channelId:{2}", result, reason, channelId));
        }

        public void onLeave(JCMediaChannelReason reason, string channelId)
        {
            if (dgOnLeave == null)
            {
                return;
            }

            dgOnLeave(reason, channelId);
            addLog(string.Format("*onLeave reason:{0} channelId:{1}", reason, channelId));
        }

        /// <summary>
        /// The stopped-conference result is forwarded to dgOnStopConf, whose name differs from this
        /// callback's.
        /// </summary>
        public void onStop(bool result, JCMediaChannelReason reason)
        {
            if (dgOnStopConf == null)
            {
                return;
            }

            dgOnStopConf(result, reason);
            addLog(string.Format("*onStop result:{0} reason:{1}", result, reason));
        }

        /// <summary>
        /// The query info goes only to the delegate; the log records the operation id, result and
        /// reason.
        /// </summary>
        public void onQuery(int operationId, bool result, JCMediaChannelReason reason, JCMediaChannelQueryInfo queryInfo)
        {
            if (dgOnQuery == null)
            {
                return;
            }

            dgOnQuery(operationId, result, reason, queryInfo);
            addLog(string.Format("*onQuery operationId:{0} result:{1} reason:{2}", operationId, result, reason));
        }

        /// <summary>
        /// Participant join, leave and update events each forward the participant and log its
        /// userId.
        /// </summary>
        public void onParticipantJoin(JCMediaChannelParticipant participant)
        {
            if (dgOnParticipantJoin == null)
            {
                return;
            }

            dgOnParticipantJoin(participant);
            addLog(string.Format("*onParticipantJoin {0}", participant.userId));
        }

        public void onParticipantLeft(JCMediaChannelParticipant participant)
        {
            if (dgOnParticipantLeft == null)
            {
                return;
            }

            dgOnParticipantLeft(participant);
            addLog(string.Format("*onParticipantLeft {0}", participant.userId));
        }

        public void onParticipantUpdate(JCMediaChannelParticipant participant, JCMediaChannelParticipant.ChangeParam changeParam)
        {
            if (dgOnParticipantUpdate == null)
            {
                return;
            }

            dgOnParticipantUpdate(participant, changeParam);
            addLog(string.Format("*onParticipantUpdate {0}", participant.userId));
        }

        /// <summary>
        /// Media-channel overload. Its type, content and sender-id triple matches the arguments the
        /// send methods above pass to _mediachannel.sendMessage, and it goes to dgOnMessageReceive.
        /// </summary>
        public void onMessageReceive(string type, string content, string fromUserId)
        {
            if (dgOnMessageReceive == null)
            {
                return;
            }

            dgOnMessageReceive(type, content, fromUserId);
            addLog(string.Format("*onMessageReceive type:{0} content:{1} fromUserId:{2}", type, content, fromUserId));
        }

        /// <summary>
        /// The reason arrives as a plain int and is forwarded and logged unchanged.
        /// </summary>
        public void onInviteSipUserResult(int operationId, bool result, int reason)
        {
            if (dgOnInviteSipUserResult == null)
            {
                return;
            }

            dgOnInviteSipUserResult(operationId, result, reason);
            addLog(string.Format("*onInviteSipUserResult operationId:{0} result:{1} reason:{2}", operationId, result, reason));
        }

        /// <summary>
        /// Doodle actions are forwarded but not logged.
        /// </summary>
        public void onDoodleActionGenerated(JCDoodleAction doodleAction)
        {
            if (dgOnDoodleActionGenerated == null)
            {
                return;
            }

            dgOnDoodleActionGenerated(doodleAction);
        }

        public void onParticipantVolumeChange(JCMediaChannelParticipant participant)
        {
            if (dgOnParticipantVolumeChange == null)
            {
                return;
            }

            dgOnParticipantVolumeChange(participant);
            // The log line includes the participant's volumeStatus next to its userId.
            addLog(string.Format("*onParticipantVolumeChange {0} {1}", participant.userId, participant.volumeStatus));
        }

        // 发送／接收／更新
        public void onMessageSendUpdate(JCMessageChannelItem message)
        {
            // Message-channel callbacks from here on forward their arguments unchanged and write
            // nothing to the log.
            if (dgOnMessageSendUpdate == null)
            {
                return;
            }

            dgOnMessageSendUpdate(message);
        }

        /// <summary>
        /// Single incoming messages arrive here; batches come through onMessageListRecv.
        /// </summary>
        public void onMessageRecv(JCMessageChannelItem message)
        {
            if (dgOnMessageRecv == null)
            {
                return;
            }

            dgOnMessageRecv(message);
        }

        /// <summary>
        /// All six values, including the conversation list and the refresh time, are passed through
        /// untouched.
        /// </summary>
        public void onRefreshConversation(int operationId, bool result, List<JCMessageChannelConversation> conversations, JCMessageChannelReason reason, long updateTime, string refreshServerUid)
        {
            if (dgOnRefreshConversation == null)
            {
                return;
            }

            dgOnRefreshConversation(operationId, result, conversations, reason, updateTime, refreshServerUid);
        }

        /// <summary>
        /// Fetch, mark-read and mark-received results share the same operation-id, result and
        /// reason shape, and each goes to its own delegate.
        /// </summary>
        public void onFetchMessageResult(int operationId, bool result, JCMessageChannelReason reason)
        {
            if (dgOnFetchMessageResult == null)
            {
                return;
            }

            dgOnFetchMessageResult(operationId, result, reason);
        }

        public void onMarkReadResult(int operationId, bool result, JCMessageChannelReason reason)
        {
            if (dgOnMarkReadResult == null)
            {
                return;
            }

            dgOnMarkReadResult(operationId, result, reason);
        }

        public void onMarkRecvResult(int operationId, bool result, JCMessageChannelReason reason)
        {
            if (dgOnMarkRecvResult == null)
            {
                return;
            }

            dgOnMarkRecvResult(operationId, result, reason);
        }

        /// <summary>
        /// Receipt notices carry only the server uid and the server message id, forwarded as
        /// received.
        /// </summary>
        public void onReceiveMarkRecv(string serverUid, long serverMessageId)
        {
            if (dgOnReceiveMarkRecv == null)
            {
                return;
            }

            dgOnReceiveMarkRecv(serverUid, serverMessageId);
        }

        public void onReceiveMarkRead(string serverUid, long serverMessageId)
        {
            if (dgOnReceiveMarkRead == null)
            {
                return;
            }

            dgOnReceiveMarkRead(serverUid, serverMessageId);
        }

        /// <summary>
        /// The whole list is forwarded in one call rather than item by item.
        /// </summary>
        public void onMessageListRecv(List<JCMessageChannelItem> messageList)
        {
            if (dgOnMessageListRecv == null)
            {
                return;
            }

            dgOnMessageListRecv(messageList);
        }

        /// <summary>
        /// The recall result is forwarded like the other operation results, without logging.
        /// </summary>
        public void onDrawbackMessageResult(int operationId, bool result, JCMessageChannelReason reason)
        {
            if (dgOnDrawbackMessageResult == null)
            {
                return;
            }

            dgOnDrawbackMessageResult(operationId, result, reason);
        }

        /// <summary>
        /// Storage progress and final results go to separate delegates, neither of them logged.
        /// </summary>
        public void onFileUpdate(JCStorageItem item)
        {
            if (dgOnFileUpdate == null)
            {
                return;
            }

            dgOnFileUpdate(item);
        }

        public void onFileResult(JCStorageItem item)
        {
            if (dgOnFileResult == null)
            {
                return;
            }

            dgOnFileResult(item);
        }

        /// <summary>
        /// Group results keep their timing values (updateTime, baseTime, fullUpdate) unchanged; the
        /// delegate decides how to interpret them.
        /// </summary>
        public void onFetchGroups(int operationId, bool result, JCGroupReason reason, List<JCGroupItem> groups, long updateTime, long baseTime, bool fullUpdate)
        {
            if (dgOnFetchGroups == null)
            {
                return;
            }

            dgOnFetchGroups(operationId, result, reason, groups, updateTime, baseTime, fullUpdate);
        }

        /// <summary>
        /// The group item and its member list are forwarded together with the same timing values.
        /// </summary>
        public void onFetchGroupInfo(int operationId, bool result, JCGroupReason reason, JCGroupItem groupItem, List<JCGroupMember> members, long updateTime, long baseTime, bool fullUpdate)
        {
            if (dgOnFetchGroupInfo == null)
            {
                return;
            }

            dgOnFetchGroupInfo(operationId, result, reason, groupItem, members, updateTime, baseTime, fullUpdate);
        }

        public void onGroupListChange(List<JCGroupItem> groups, long updateTime, long baseTime)
        {
        }

        public void onGroupInfoChange(string groupId, List<JCGroupMember> members, long updateTime, long baseTime)
        {
        }

        /// <summary>
        /// Group-operation results from here on forward the operation id, result, reason and group
        /// data to their own delegates.
        /// </summary>
        public void onCreateGroup(int operationId, bool result, JCGroupReason reason, JCGroupItem groupItem, long updateTime, long baseTime)
        {
            if (dgOnCreateGroup == null)
            {
                return;
            }

            dgOnCreateGroup(operationId, result, reason, groupItem, updateTime, baseTime);
        }

        public void onUpdateGroup(int operationId, bool result, JCGroupReason reason, string groupId)
        {
            if (dgOnUpdateGroup == null)
            {
                return;
            }

            dgOnUpdateGroup(operationId, result, reason, groupId);
        }

        public void onDissolveGroup(int operationId, bool result, JCGroupReason reason, string groupId)
        {
            if (dgOnDissolveGroup == null)
            {
                return;
            }

            dgOnDissolveGroup(operationId, result, reason, groupId);
        }

        public void onLeaveGroup(int operationId, bool result, JCGroupReason reason, string groupId)
        {
            if (dgOnLeaveGroup == null)
            {
                return;
            }

            dgOnLeaveGroup(operationId, result, reason, groupId);
        }

        public void onDealMembers(int operationId, bool result, JCGroupReason reason, string groupId)
        {
            if (dgOnDealMembers == null)
            {
                return;
            }

            dgOnDealMembers(operationId, result, reason, groupId);
        }

        public void onUpdateGroupComment(int operationId, bool result, JCGroupReason reason, string groupId)
        {
            if (dgOnUpdateGroupComment == null)
            {
                return;
            }

            dgOnUpdateGroupComment(operationId, result, reason, groupId);
        }

        public void onSetGroupDnd(int operationId, bool result, JCGroupReason reason, string groupId)
        {
            if (dgOnSetGroupDnd == null)
            {
                return;
            }

            dgOnSetGroupDnd(operationId, result, reason, groupId);
        }

        /// <summary>
        /// Forwarded to dgOnQueryUserStatusComplete, whose name differs from this callback's.
        /// </summary>
        public void onQueryUserStatusResult(int operationId, bool result, List<JCAccountItem> accountItemList)
        {
            if (dgOnQueryUserStatusComplete == null)
            {
                return;
            }

            dgOnQueryUserStatusComplete(operationId, result, accountItemList);
        }

        public void onQueryServerUidResult(int operationId, bool result, Dictionary<string, string> serverUidList)
        {

        }

        public void onQueryUserIdResult(int operationId, bool result, Dictionary<string, string> userIdList)
        {

        }

        public void onRefreshContacts(int operationId, bool result, List<JCAccountContact> contactList, long updateTime, bool fullUpdate)
        {

        }

        public void onDealContact(int operationId, bool result, JCAccountReason reason)
        {

        }

        public void onContactsChange(List<JCAccountContact> contactList)
        {

        }

        public void onSetContactDnd(int operationId, bool result, JCAccountReason reason)
        {

        }     

        /** 日志事件 */
        public delegate void DgJCLog(string log);
        /// <summary>
        /// Delegate fields are public and can be set by any caller: assigning with = replaces
        /// earlier handlers, while += adds one. This one receives every entry written by addLog,
        /// including those from Initialize and destroy.
        /// </summary>
        public DgJCLog dgJCLog;

        /** 客户端状态改变事件 */
        public delegate void DgOnClientStateChange(JCClientState state, JCClientState oldState);
        /// <summary>
        /// Invoked from onClientStateChange. While it is null, state changes are not logged either.
        /// </summary>
        public DgOnClientStateChange dgOnClientStateChange;

        /** 登录结果 */
        public delegate void DgOnLogin(bool result, JCClientReason reason);
        /// <summary>
        /// Invoked from onLogin. While it is null, login results go unlogged.
        /// </summary>
        public DgOnLogin dgOnLogin;

        public delegate void DgOnLogout(JCClientReason reason);
        public DgOnLogout dgOnLogout;

        /// <summary>
        /// Invoked from onOnlineMessageSendResult, which logs the result whether or not this field
        /// is set.
        /// </summary>
        public delegate void DgOnOnlineMessageSendResult(int operationId, bool result);
        /** 发送在线消息结果事件 */
        public DgOnOnlineMessageSendResult dgOnOnlineMessageSendResult;

        /// <summary>
        /// Invoked from onOnlineMessageReceive with the sender id and the raw content string.
        /// </summary>
        public delegate void DgOnOnlineMessageReceive(string userId, string content);
        /** 接收到在线消息事件 */
        public DgOnOnlineMessageReceive dgOnOnlineMessageReceive;

        // 视频
        public delegate void DgOnMediaChannelStateChange(JCMediaChannelState state, JCMediaChannelState oldState);
        ///会议连接状态发送变化事件
        public DgOnMediaChannelStateChange dgOnMediaChannelStateChange;

        /// <summary>
        /// Invoked from onParticipantJoin. The participant object is passed as the SDK supplied it.
        /// </summary>
        public delegate void DgOnParticipantJoin(JCMediaChannelParticipant participant);
        ///与会者加入一个会议信道事件
        public DgOnParticipantJoin dgOnParticipantJoin;

        public delegate void DgOnJoin(bool result, JCMediaChannelReason reason, string channelId);
        ///登入会议结果
        public DgOnJoin dgOnJoin;

        public delegate void DgOnLeave(JCMediaChannelReason reason, string channelId);
        ///退出会议结果
        public DgOnLeave dgOnLeave;

        public delegate void DgOnParticipantLeft(JCMediaChannelParticipant participant);
        ///与会者退出会议事件
        public DgOnParticipantLeft dgOnParticipantLeft;

        public delegate void DgOnParticipantUpdate(JCMediaChannelParticipant participant, JCMediaChannelParticipant.ChangeParam changeParam);
        ///与会者基本信息更新事件
        public DgOnParticipantUpdate dgOnParticipantUpdate;

        public delegate void DgOnMediaChannelPropertyChange(JCMediaChannel.PropChangeParam propChangeParam);
        ///会议属性发送变化事件
        public DgOnMediaChannelPropertyChange dgOnMediaChannelPropertyChange;

        /// <summary>
        /// Invoked from onQuery with the operation id, result, reason and query info.
        /// </summary>
        public delegate void DgOnQuery(int operationId, bool result, JCMediaChannelReason reason, JCMediaChannelQueryInfo queryInfo);
        ///查询会议与会者信息结果事件
        public DgOnQuery dgOnQuery;

        /// <summary>
        /// Target of the media-channel overload of onMessageReceive; call messages use
        /// dgOnCallMessageReceive instead.
        /// </summary>
        public delegate void DgOnMessageReceive(string type, string content, string fromUserId);
        /// 收到会议消息
        public DgOnMessageReceive dgOnMessageReceive;

        /// <summary>
        /// Invoked from onDoodleActionGenerated, which does no logging of its own.
        /// </summary>
        public delegate void DgOnDoodleActionGenerated(JCDoodleAction doodleAction);
        /// 生成画板数据
        public DgOnDoodleActionGenerated dgOnDoodleActionGenerated;

        public delegate void DgOnParticipantVolumeChange(JCMediaChannelParticipant participant);
        /// 会议语音状态改变
        public DgOnParticipantVolumeChange dgOnParticipantVolumeChange;

        /** 来电事件 */
        public delegate void DgOnCallItemAdd(JCCallItem item);
        /// <summary>
        /// Invoked from onCallItemAdd, which skips logging while this field is null.
        /// </summary>
        public DgOnCallItemAdd dgOnCallItemAdd;

        /** 通话删除事件 */
        public delegate void DgOnCallItemRemove(JCCallItem item, JCCallReason reason);
        public DgOnCallItemRemove dgOnCallItemRemove;

        /** 通话更新事件 */
        public delegate void DgOnCallItemUpdate(JCCallItem item, JCCallItem.ChangeParam changeParam);
        public DgOnCallItemUpdate dgOnCallItemUpdate;

        /** 接收到消息事件 */
        public delegate void DgOnCallMessageReceive(string type, string content, JCCallItem item);
        /// <summary>
        /// Invoked from the JCCallItem overload of onMessageReceive, not from the media-channel
        /// one.
        /// </summary>
        public DgOnCallMessageReceive dgOnCallMessageReceive;

        /** 接收到双音多频事件 */
        public delegate void DgOnCallDtmfReceive(JCCallItem item, JCCall.DtmfValue value);
        public DgOnCallDtmfReceive dgOnCallDtmfReceive;

        /** 邀请sip成员结果 */
        public delegate void DgOnInviteSipUserResult(int operationId, bool result, int reason);
        public DgOnInviteSipUserResult dgOnInviteSipUserResult;

        /** 消息发送／接收／更新时间 */
        public delegate void DgOnMessageSendUpdate(JCMessageChannelItem message);
        public DgOnMessageSendUpdate dgOnMessageSendUpdate;
        public delegate void DgOnMessageRecv(JCMessageChannelItem message);
        /// <summary>
        /// Invoked for each single incoming message; batches arrive through dgOnMessageListRecv
        /// instead.
        /// </summary>
        public DgOnMessageRecv dgOnMessageRecv;

        /** 会话初始化结果 */
        public delegate void DgOnRefreshConversation(int operationId, bool result, List<JCMessageChannelConversation> conversations, JCMessageChannelReason reason, long updateTime, string refreshServerUid);
        public DgOnRefreshConversation dgOnRefreshConversation;

        /** 获取消息结果 */
        public delegate void DgOnFetchMessageResult(int operationId, bool result, JCMessageChannelReason reason);
        public DgOnFetchMessageResult dgOnFetchMessageResult;

        /** 获取消息结果 */
        public delegate void DgOnMessageListRecv(List<JCMessageChannelItem> messageList);
        /// <summary>
        /// Invoked from onMessageListRecv with the whole list in one call.
        /// </summary>
        public DgOnMessageListRecv dgOnMessageListRecv;

        /** 标记已送达结果 */
        public delegate void DgOnMarkRecvResult(int operationId, bool result, JCMessageChannelReason reason);
        public DgOnMarkRecvResult dgOnMarkRecvResult;

        /** 标记已读结果 */
        public delegate void DgOnMarkReadResult(int operationId, bool result, JCMessageChannelReason reason);
        public DgOnMarkReadResult dgOnMarkReadResult;

        /** 撤回消息结果 */
        public delegate void DgOnDrawbackMessageResult(int operationId, bool result, JCMessageChannelReason reason);
        public DgOnDrawbackMessageResult dgOnDrawbackMessageResult;

        /** 提交消息送达标记通知 */
        public delegate void DgOnReceiveMarkRecv(string serverUid, long serverMessageId);
        /// <summary>
        /// Invoked from onReceiveMarkRecv with the server uid and message id as received.
        /// </summary>
        public DgOnReceiveMarkRecv dgOnReceiveMarkRecv;

        /** 提交消息已读标记通知 */
        public delegate void DgOnReceiveMarkRead(string serverUid, long serverMessageId);
        public DgOnReceiveMarkRecv dgOnReceiveMarkRead;

        public delegate void DgOnFileUpdate(JCStorageItem item);
        public DgOnFileUpdate dgOnFileUpdate;

        public delegate void DgOnFileResult(JCStorageItem item);
        /// <summary>
        /// Invoked from onFileResult; dgOnFileUpdate above is invoked from onFileUpdate.
        /// </summary>
        public DgOnFileResult dgOnFileResult;

        /** 获取多方会话列表结果事件 */
        public delegate void DgOnFetchGroups(int operationId, bool result, JCGroupReason reason, List<JCGroupItem> groups, long updateTime, long baseTime, bool fullUpdate);
        /// <summary>
        /// Invoked from onFetchGroups with every argument passed through, including fullUpdate.
        /// </summary>
        public DgOnFetchGroups dgOnFetchGroups;

        /** 查询多方会话成员信息 */
        public delegate void DgOnFetchGroupInfo(int operationId, bool result, JCGroupReason reason, JCGroupItem groupItem, List<JCGroupMember> members, long updateTime, long baseTime, bool fullUpdate);
        public DgOnFetchGroupInfo dgOnFetchGroupInfo;

        /** 多方会话列表变更事件 */
        public delegate void DgOnGroupListChange();
        public DgOnGroupListChange dgOnGroupListChange;

        /** 多方会话成员信息变更事件 */
        public delegate void DgOnGroupInfoChange(string groupId);
        public DgOnGroupInfoChange dgOnGroupInfoChange;

        /** 创建多方会话结果 */
        public delegate void DgOnCreateGroup(int operationId, bool result, JCGroupReason reason, JCGroupItem groupItem, long updateTime, long baseTime);
        /// <summary>
        /// Invoked from onCreateGroup with the new group item and its timing values.
        /// </summary>
        public DgOnCreateGroup dgOnCreateGroup;

        /** 修改多方会话信息结果 */
        public delegate void DgOnUpdateGroup(int operationId, bool result, JCGroupReason reason, string groupId);
        public DgOnUpdateGroup dgOnUpdateGroup;

        /** 解散多方会话结果 */
        public delegate void DgOnDissolveGroup(int operationId, bool result, JCGroupReason reason, string groupId);
        public DgOnDissolveGroup dgOnDissolveGroup;

        /** 退出多方会话结果 */
        public delegate void DgOnLeaveGroup(int operationId, bool result, JCGroupReason reason, string groupId);
        public DgOnLeaveGroup dgOnLeaveGroup;

        /** 处理多方会话成员结果 */
        public delegate void DgOnDealMembers(int operationId, bool result, JCGroupReason reason, string groupId);
        public DgOnDealMembers dgOnDealMembers;

        /** 修改我在多方会话的备注名结果 */
        public delegate void DgOnUpdateGroupComment(int operationId, bool result, JCGroupReason reason, string groupId);
        public DgOnUpdateGroupComment dgOnUpdateGroupComment;

        /** 设置多方会话免打扰结果 */
        public delegate void DgOnSetGroupDnd(int operationId, bool result, JCGroupReason reason, string groupId);
        public DgOnSetGroupDnd dgOnSetGroupDnd;

        /** 获取用户状态信息 */
        public delegate void DgOnQueryUserStatusComplete(int operationId, bool result, List<JCAccountItem> accountItemList);
        /// <summary>
        /// Invoked from onQueryUserStatusResult with the account list as received.
        /// </summary>
        public DgOnQueryUserStatusComplete dgOnQueryUserStatusComplete;

        /** 会议已经结束 */
        public delegate void DgOnStopConf(bool result, JCMediaChannelReason reason);
        /// <summary>
        /// Invoked from onStop, the media-channel callback for a stopped conference.
        /// </summary>
        public DgOnStopConf dgOnStopConf;

        #endregion

    }
}
