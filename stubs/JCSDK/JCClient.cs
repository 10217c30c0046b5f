// Stand-in for the cloud video SDK's client module. Instead of signing in to a cloud service it keeps
// the session in this process: login accepts any non-empty account, and every callback is posted
// to the dispatcher of the Application handed to create, in the order a service would raise them.
using System;
using System.Windows;
using System.Windows.Threading;

namespace JCSDK.JCClient
{
    public enum JCLogLevel
    {
        JCClientLevelVerbose
    }

    public enum JCClientState
    {
        JCClientStateUnknown,
        JCClientStateIdle,
        JCClientStateLogined
    }

    /// <summary>
    /// LoginWindow and Page3 name the same reasons differently (same message text, same order);
    /// each pair shares a value. KICKED and JCClientReasonLoginConflict mean the account signed in
    /// elsewhere, the same as JC_CLIENT_REASON_OTHERS_LOGIN; EXPIRED is JCClientReasonSessionFailed.
    /// </summary>
    public enum JCClientReason
    {
        JC_CLIENT_REASON_OK = 0, JCClientReason_High_OK = 0,
        JC_CLIENT_REASON_UNINITIALIZE = 1, JCClientReason_High_SDKNotInit = 1,
        JC_CLIENT_REASON_INVALID_VALUE = 2, JCClientReason_High_ParmError = 2,
        JC_CLIENT_REASON_OPERATION_FAIL = 3, JCClientReason_High_CallFaild = 3,
        JC_CLIENT_REASON_REENTRY = 4, JCClientReason_High_RequestRelogin = 4,
        JC_CLIENT_REASON_TIMEOUT = 5, JCClientReason_High_LoginTimeout = 5,
        JC_CLIENT_REASON_NET_WORK_ERROR = 6, JCClientReason_High_NetError = 6,
        JC_CLIENT_REASON_APPKEY_ERROR = 7, JCClientReason_High_BadAppkey = 7,
        JC_CLIENT_REASON_ACCOUNT_OR_PASSWORD_ERROR = 8, JCClientReason_High_UserOrPassErr = 8,
        JC_CLIENT_REASON_HASNO_USER = 9, JCClientReason_High_NoUser = 9,
        JC_CLIENT_REASON_FORCE_LOGOUT = 10, JCClientReason_High_ForceLogout = 10,
        JC_CLIENT_REASON_OTHERS_LOGIN = 11, JCClientReason_High_OtherTerminalLogin = 11, JCClientReasonLoginConflict = 11, KICKED = 11,
        JC_CLIENT_REASON_REQUEST_FAIL_LOCAL = 12, JCClientReason_High_SelfLocalReqFailed = 12,
        JC_CLIENT_REASON_SEND_FAIL = 13, JCClientReason_High_SendMsgFailed = 13,
        JC_CLIENT_REASON_SERVER_BUSY = 14, JCClientReason_High_ServerBusy = 14,
        JC_CLIENT_REASON_SERVER_UNREACH = 15, JCClientReason_High_ServerUnreachable = 15,
        JC_CLIENT_REASON_SERVER_DENY = 16, JCClientReason_High_ServerRefused = 16,
        JC_CLIENT_REASON_SERVER_BAD_ERROR = 17, JCClientReason_High_SrvNowWork = 17,
        JC_CLIENT_REASON_DNS_ERROR = 18, JCClientReason_High_DNSQueryErr = 18,
        JC_CLIENT_REASON_SERVER_INTERNAL_EXCEPTION = 19, JCClientReason_High_SrvInnerErr = 19,
        JC_CLIENT_REASON_RESOURCES_NO_FIND = 20, JCClientReason_High_NoResource = 20,
        JC_CLIENT_REASON_CAPTCHA_NO_RESPONSE = 21, JCClientReason_High_NoSrvTokenResp = 21,
        JC_CLIENT_REASON_CAPTCHA_NO_CORRECT = 22, JCClientReason_High_InvalidSrvToken = 22,
        JC_CLIENT_REASON_TOKEN_NOT_MATCH = 23, JCClientReason_High_TokenNotMatch = 23,
        JC_CLIENT_REASON_CONSTRUCT_TOKEN_LENGTH_INVALID = 24, JCClientReason_High_TokenLenInvalid = 24,
        JC_CLIENT_REASON_CONSTRUCT_TOKEN_HAS_NOT_APPSECRET = 25, JCClientReason_High_TokenDontHaveAppSecret = 25,
        JC_CLIENT_REASON_CONSTRUCT_TOKEN_PARSE_ERROR = 26, JCClientReason_High_TokenParseCauseErr = 26,
        JC_CLIENT_REASON_RECEIVED_APPKEY_ERROR = 27, JCClientReason_High_TokenAppKeyFailed = 27,
        JC_CLIENT_REASON_RECEIVED_ACCOUNT_ERROR = 28, JCClientReason_High_TokenIdFailed = 28,
        JC_CLIENT_REASON_RECEIVED_TOKEN_EXPIRE = 29, JCClientReason_High_TokenExpired = 29,
        JC_CLIENT_REASON_OTHER_ERROR = 30, JCClientReason_High_Other = 30,
        JCClientReasonSessionFailed = 31, EXPIRED = 31
    }

    public interface JCClientCallback
    {
        void onLogin(bool result, JCClientReason reason);
        void onLogout(JCClientReason reason);
        void onClientStateChange(JCClientState state, JCClientState oldState);
        void onOnlineMessageSendResult(int operationId, bool result);
        void onOnlineMessageReceive(string userId, string content);
    }

    public class JCClient
    {
        public class CreateParam
        {
            public string sdkInfoDir;
            public string sdkLogDir;
            public JCLogLevel sdkLogLevel;
        }

        public class LoginParam
        {
        }

        private readonly Dispatcher _dispatcher;
        private readonly JCClientCallback _callback;
        private int _operationId;

        /// <summary>Raised on logout, before onLogout is posted; the media channel leaves on it.</summary>
        internal event Action loggedOut;

        public JCClientState state { get; private set; }
        public string userId { get; private set; }
        public string displayName { get; set; }
        public string serverAddress { get; set; }

        private JCClient(Application app, JCClientCallback callback)
        {
            _dispatcher = app.Dispatcher;
            _callback = callback;
            state = JCClientState.JCClientStateIdle;
        }

        public static JCClient create(Application app, string appKey, JCClientCallback callback, CreateParam param)
        {
            Console.WriteLine($"JCClient create appKey = {appKey}");
            return new JCClient(app, callback);
        }

        public static void destroy()
        {
            // The stand-in holds nothing outside the objects that create returned.
        }

        /// <summary>Runs the action later on the application's dispatcher; posts keep their order.</summary>
        internal void post(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }

        public bool login(string account, string password, LoginParam param)
        {
            Console.WriteLine($"JCClient login account = {account}");
            if (string.IsNullOrEmpty(account))
            {
                post(() => _callback.onLogin(false, JCClientReason.JC_CLIENT_REASON_INVALID_VALUE));
                return false;
            }
            JCClientState oldState = state;
            userId = account;
            state = JCClientState.JCClientStateLogined;
            post(() => _callback.onClientStateChange(JCClientState.JCClientStateLogined, oldState));
            post(() => _callback.onLogin(true, JCClientReason.JC_CLIENT_REASON_OK));
            return true;
        }

        public bool logout()
        {
            Console.WriteLine("JCClient logout");
            if (state != JCClientState.JCClientStateLogined)
            {
                return false;
            }
            loggedOut?.Invoke();
            userId = null;
            state = JCClientState.JCClientStateIdle;
            post(() => _callback.onClientStateChange(JCClientState.JCClientStateIdle, JCClientState.JCClientStateLogined));
            post(() => _callback.onLogout(JCClientReason.JC_CLIENT_REASON_OK));
            return true;
        }

        /// <summary>Nobody else is online, so the message goes nowhere; it counts as sent while signed in.</summary>
        public int sendOnlineMessage(string targetUserId, string content)
        {
            int operationId = ++_operationId;
            bool result = state == JCClientState.JCClientStateLogined;
            post(() => _callback.onOnlineMessageSendResult(operationId, result));
            return operationId;
        }

        public bool isSelf(string userId)
        {
            return userId != null && userId == this.userId;
        }
    }
}
