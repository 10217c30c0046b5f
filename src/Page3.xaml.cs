/*
 * Shows the signed-in user's main page, built from the platform login Result passed in. On load it
 * fills labels with the display name, account and assembly version. The logout button signs out of
 * the shared JCManager client, opens a fresh LoginWindow and closes the MainWindow held in the
 * page's Tag. A tab change enables the label of the selected tab and disables the other, and a
 * helper turns JCSDK client reasons into Chinese login-failure messages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Web;
using pc_obtetia_collaboration.model.login;
using pc_obtetia_collaboration.ui.dialog;
using JCSDK;
using JCClient = JCSDK.JCClient;
using JCSample.JCWrapper;
using System.Net.Http;
using System.Reflection;


namespace pc_obtetia_collaboration
{
    /// <summary>
    /// Page3.xaml 的交互逻辑
    /// </summary>
    public partial class Page3 : Page
    {

        /// <summary>
        /// Kept from construction and read only by initView; its helmetYcxz member must be non-null
        /// by the time the page loads.
        /// </summary>
        Result platformLoginResult;

        public Page3(Result platformLoginResult)
        {
            // Stored before InitializeComponent; nothing in the constructor reads it, so a null
            // Result only fails later, in initView.
            this.platformLoginResult = platformLoginResult;
            InitializeComponent();
            // Loaded and Unloaded can fire more than once if the page is removed from and re-added
            // to the visual tree, so both handlers may run repeatedly.
            Loaded += onLoadedRoutedEventHandler;
            Unloaded += onUnloadedRoutedEventHandler;

        }
        /// <summary>
        /// Each get builds a new delegate, but delegates compare by target and method, so removing
        /// a handler through this property still matches the one added.
        /// </summary>
        internal RoutedEventHandler onLoadedRoutedEventHandler
        {
            get
            {
                return new RoutedEventHandler(LoadedRoutedEventHandler);
            }
        }


        internal RoutedEventHandler onUnloadedRoutedEventHandler
        {
            get
            {
                return new RoutedEventHandler(UnloadedRoutedEventHandler);
            }
        }


        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Page3 LoadedRoutedEventHandler");
            // Called with false before true; with the empty body of InitializeDelegate, both calls
            // leave the page unchanged.
            InitializeDelegate(false);
            InitializeDelegate(true);
            initView();


        }



        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("page3 UnloadedRoutedEventHandler");
            InitializeDelegate(false);
        }


        /// <summary>
        /// Invoked with false on unload and logout, and with false then true on load; its body is
        /// empty, so none of those calls has any effect.
        /// </summary>
        public void InitializeDelegate(bool init)
        {

        }


        private void initView()
        {
            // Display name fallback runs realname, then userLoginName, then userAcount: with
            // realname and userLoginName both null and userAcount u1, the name label shows u1 and
            // the account label shows 账号：u1.
            string userLoginName = platformLoginResult.helmetYcxz.realname ==null?platformLoginResult.helmetYcxz.userLoginName:platformLoginResult.helmetYcxz.realname;
            string userAccount = platformLoginResult.helmetYcxz.userAcount;
            lblUserLoginName.Content = userLoginName == null ? userAccount : userLoginName;
            lblLoginAccount.Content = string.Format("账号：{0}",userAccount);
            // Shows the four-part version of the running assembly, for example 1.0.0.0.
            lblVersion.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Maps a JCClientReason to a message prefixed 登入失败. OK returns null, so a caller can treat
        /// null as success, and any value without its own case falls to 未知错误 instead of throwing.
        /// </summary>
        private string GetClientReasonFromJCSDK(JCClient.JCClientReason reason)
        {
            switch (reason)
            {
                case JCClient.JCClientReason.JCClientReason_High_OK:
                    {
                        return null;
                    }
                case JCClient.JCClientReason.JCClientReason_High_SDKNotInit:
                    {
                        return "登入失败, sdk 未初始化";
                    }
                case JCClient.JCClientReason.JCClientReason_High_ParmError:
                    {
                        return "登入失败, 无效参数";
                    }
                case JCClient.JCClientReason.JCClientReason_High_CallFaild:
                    {
                        return "登入失败, 函数调用失败";
                    }
                case JCClient.JCClientReason.JCClientReason_High_RequestRelogin:
                    {
                        return "登入失败, 当前状态无法再次登录";
                    }
                case JCClient.JCClientReason.JCClientReason_High_LoginTimeout:
                    {
                        return "登入失败, 登录超时";
                    }
                case JCClient.JCClientReason.JCClientReason_High_NetError:
                    {
                        return "登入失败, 网络异常";
                    }
                case JCClient.JCClientReason.JCClientReason_High_BadAppkey:
                    {
                        return "登入失败, appkey 错误";
                    }
                case JCClient.JCClientReason.JCClientReason_High_UserOrPassErr:
                    {
                        return "登入失败, 账号密码错误";
                    }
                case JCClient.JCClientReason.JCClientReason_High_NoUser:
                    {
                        return "登入失败, 无该用户";
                    }
                case JCClient.JCClientReason.JCClientReason_High_ForceLogout:
                    {
                        return "登入失败, 强制登出";
                    }
                case JCClient.JCClientReason.JCClientReason_High_OtherTerminalLogin:
                    {
                        return "登入失败, 登录其他设备";
                    }
                case JCClient.JCClientReason.JCClientReason_High_SelfLocalReqFailed:
                    {
                        return "登入失败, 本地请求失败";
                    }
                case JCClient.JCClientReason.JCClientReason_High_SendMsgFailed:
                    {
                        return "登入失败, 发消息失败";
                    }
                case JCClient.JCClientReason.JCClientReason_High_ServerBusy:
                    {
                        return "登入失败, 服务器忙";
                    }
                case JCClient.JCClientReason.JCClientReason_High_ServerUnreachable:
                    {
                        return "登入失败, 服务器不可达";
                    }
                case JCClient.JCClientReason.JCClientReason_High_ServerRefused:
                    {
                        return "登入失败, 服务器拒绝(无权限访问)";
                    }
                case JCClient.JCClientReason.JCClientReason_High_SrvNowWork:
                    {
                        return "登入失败, 服务器不可用";
                    }
                case JCClient.JCClientReason.JCClientReason_High_DNSQueryErr:
                    {
                        return "登入失败, DNS 查询错误";
                    }
                case JCClient.JCClientReason.JCClientReason_High_SrvInnerErr:
                    {
                        return "登入失败, 服务器内部错误";
                    }
                case JCClient.JCClientReason.JCClientReason_High_NoResource:
                    {
                        return "登入失败, 无资源";
                    }
                case JCClient.JCClientReason.JCClientReason_High_NoSrvTokenResp:
                    {
                        return "登入失败, 没有回应验证码";
                    }
                case JCClient.JCClientReason.JCClientReason_High_InvalidSrvToken:
                    {
                        return "登入失败, 无效验证码";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenNotMatch:
                    {
                        return "登入失败, Token 不匹配";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenLenInvalid:
                    {
                        return "登入失败, Token 长度无效";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenDontHaveAppSecret:
                    {
                        return "登入失败, Token 未携带 AppSecret";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenParseCauseErr:
                    {
                        return "登入失败, Token 解析错误";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenAppKeyFailed:
                    {
                        return "登入失败, Token 携带的 Appkey 校验错误";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenIdFailed:
                    {
                        return "登入失败, Token 与账号不匹配";
                    }
                case JCClient.JCClientReason.JCClientReason_High_TokenExpired:
                    {
                        return "登入失败, Token 已过期";
                    }
                case JCClient.JCClientReason.JCClientReason_High_Other:
                    {
                        return "登入失败, 其他错误";
                    }
                
                // Reached for any reason value that has no case above.
                default:
                    {
                        return "登入失败, 未知错误";
                    }
            }

        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {

            // Logout is requested on the shared client before the new LoginWindow opens.
            JCManager.Shared().client.logout();
            InitializeDelegate(false);

            // The login window is shown and activated before the main window closes, so an open
            // window still exists when MainWindow goes away; this matters under WPF's default
            // OnLastWindowClose shutdown mode.
            LoginWindow loginWindow = new LoginWindow();
            loginWindow.Show();
            loginWindow.Activate();


            // Tag must hold the owning MainWindow or be null: null skips the close, while any
            // other object makes this cast throw.
            MainWindow mainWindow = (MainWindow)Tag;
            mainWindow?.Close();
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 enables lblPage1 and index 1 enables lblPage2, each disabling the other. Any
            // other index, such as -1 with no selection, leaves both labels unchanged.
            switch (tabControl.SelectedIndex)
            {
                case 0:
                    lblPage1.IsEnabled = true;
                    lblPage2.IsEnabled = false;
                    break;
                case 1:
                    lblPage1.IsEnabled = false;
                    lblPage2.IsEnabled = true;
                    break;
                default:
                    break;
            }
        }
    }
}
