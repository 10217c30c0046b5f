/*
 * Runs the sign-in window in two stages. First it checks the user's name and password against a
 * web platform over HTTP. If that succeeds, it logs the JC client in with the account and password
 * the platform returned. The click handler, the Enter key and an optional one-time auto-login from
 * web-supplied settings all go through the same login method. The JC result arrives later through
 * the OnLogin delegate registered on JCManager. On success, OnLogin saves the credentials, opens
 * MainWindow with the stored platform result and closes this window. Closing removes the delegate
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using JCSample;
using JCSample.JCWrapper;
using JCSDK.JCClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using pc_obtetia_collaboration.model.login;
using pc_obtetia_collaboration.ui.dialog;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    /// 登入界面
    public partial class LoginWindow : Window
    {

        /// <summary>
        /// Converts OnLogin to a JCManager delegate. Each access builds a new delegate, but `-=`
        /// still finds an earlier one because delegates with the same target and method compare
        /// equal.
        /// </summary>
        internal JCManager.DgOnLogin dgOnLogin { get { return OnLogin; } }

        internal RoutedEventHandler onLoadedRoutedEventHandler { get { return LoadedRoutedEventHandler; } }
        internal RoutedEventHandler onUnloadedRoutedEventHandler { get { return UnloadedRoutedEventHandler; } }

        /// <summary>
        /// Set by login only when the platform check succeeds. OnLogin later passes it to
        /// MainWindow, so the JC login must not succeed before this has been set.
        /// </summary>
        private Result platformLoginResult;

        /// <summary>
        /// Holds the main window created on the first successful JC login, so a repeated callback
        /// does not open a second one.
        /// </summary>
        private MainWindow window;

        public LoginWindow()
        {
            // Centers the window on screen.
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();

            // Only the WPF events are hooked here. The JC login delegate is attached in the Loaded
            // handler instead.
            Loaded += onLoadedRoutedEventHandler;
            Unloaded += onUnloadedRoutedEventHandler;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Detaches OnLogin from the shared JCManager, so a closed window no longer receives
            // login callbacks.
            InitializeDelegate(false);
        }

        private void InitializeDelegate(bool init)
        {
            // true adds OnLogin to the shared JCManager delegate and false removes it.
            if (init)
            {
                JCManager.Shared().dgOnLogin += dgOnLogin;
            }
            else
            {
                JCManager.Shared().dgOnLogin -= dgOnLogin;
            }
        }

        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("LoginWindow LoadedRoutedEventHandler");
            // Removes the delegate before adding it, so a window that is loaded again still has
            // only one subscription. Without this, one JC result would call OnLogin twice.
            InitializeDelegate(false);
            InitializeDelegate(true);
            // Fills in the credentials that OnLogin saved after the last successful login.
            tbUserName.Text = Properties.Settings.Default.UserName;
            pbPassword.Password = Properties.Settings.Default.PassWord;

            //通过链接跳转自动登录
            AutoLoginFromWeb();

            
        }

        /// <summary>
        /// web 端链接跳转自动登录
        /// </summary>
        private void AutoLoginFromWeb()
        {
            String name = Properties.Settings.Default.UserNameFromWeb;
            String pwd = Properties.Settings.Default.PasswordFromWeb;
            // The admin check runs before the empty checks and compares case-insensitively, so
            // "admin" or "Admin" from the web link is also refused.
            if (name.ToUpper().Equals("ADMIN"))
            {
                DialogWindow.Show(this, "无法使用管理员账号登录", "关闭");
                return;
            }
            //有用户名 密码
            if (name != null && !name.Equals("") && pwd != null && !pwd.Equals(""))
            {
                tbUserName.Text = name;
                pbPassword.Password = pwd;

                //清空 web 用户填写的信息
                Properties.Settings.Default.UserNameFromWeb = "";
                Properties.Settings.Default.PasswordFromWeb = "";
                Properties.Settings.Default.Save();

                login(name, pwd);
            }
        }

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("LoginWindow UnloadedRoutedEventHandler");
        }

        private void Login_Button_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the first empty field and shows its message.
            if (!VerifyUserInput())
                return;
            LoginPlatform();
        }

        private bool VerifyUserInput()
        {
            if (tbUserName.Text.Trim().Equals(""))
            {
                DialogWindow.Show(this, "请填写用户名", "关闭");
                return false;
            }
            if (pbPassword.Password.Trim().Equals(""))
            {
                DialogWindow.Show(this, "请填写密码", "关闭");
                return false;
            }
            return true;
        }

        private void LoginPlatform()
        {
            String userName = tbUserName.Text.Trim();
            String passWord = pbPassword.Password.Trim();
            // Administrator names are refused with the same message as wrong credentials, so no
            // request is sent for them.
            if (userName.ToUpper().Equals("ADMIN"))
            {
                DialogWindow.Show(this, "用户名密码错误", "关闭");
                return;
            }
            login(userName, passWord);
        }

        /**
         * 登录函数
         */
        private void login(String userName, String passWord)
        {
            // Posts the credentials as form fields to the platform's account-check endpoint under
            // the configured domain, then waits synchronously for the reply. The JC login itself
            // only starts here; its outcome comes through OnLogin.
            try
            {
                String domain = Properties.Settings.Default.Domain;
                String url = domain + "/jeecg-boot/industry/helmet/checkYcxzAccount";
                using HttpClient http = new HttpClient();
                using HttpResponseMessage response =
                    http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["passWord"] = passWord ?? "", ["userLoginName"] = userName ?? "" })).Result;

                String result = response.Content.ReadAsStringAsync().Result;
                // Expects a JSON object with success, code, result, timestamp and message. If a
                // field is missing or the body is not JSON, an exception is thrown and handled by
                // the catch block.
                JObject jObject = JObject.Parse(result);
                bool success = jObject["success"].ToObject<bool>();
                int code = jObject["code"].ToObject<int>();
                Result r = jObject["result"].ToObject<Result>();
                long timestamp = jObject["timestamp"].ToObject<long>();
                String message = jObject["message"].ToObject<string>();
                // The platform result is kept only if success is true, code is 200, and result,
                // helmetYcxz and userList are all present. Anything else falls through to the
                // error branches.
                if (success && code == 200 && r != null && r.helmetYcxz != null && r.userList != null)
                {
                    platformLoginResult = r;
                    // The display name falls back step by step: realname, then userLoginName, then
                    // userAcount. For example, null realname and a null login name give the
                    // account string.
                    String displayName = platformLoginResult.helmetYcxz.realname;
                    if (displayName == null)
                    {
                        displayName = platformLoginResult.helmetYcxz.userLoginName;
                    }

                    // The JC client uses the account and password from the platform response, not
                    // what the user typed.
                    String acount = platformLoginResult.helmetYcxz.userAcount;
                    String pwd = platformLoginResult.helmetYcxz.password;
                    //登录
                    JCManager.Shared().client.displayName = displayName ?? acount;
                    // The JC server address comes from application settings, separate from the
                    // HTTP domain.
                    JCManager.Shared().client.serverAddress = Properties.Settings.Default.ServerAddress;

                    JCClient.LoginParam param = new JCClient.LoginParam();

                    JCManager.Shared().client.login(acount, pwd, param);
                }
                else if (code == 500 && message == null)
                {
                    DialogWindow.Show(this, "当前无网络或者网络不佳 ，请检查网络后重试", "关闭");
                }
                else
                {

                    DialogWindow.Show(this, message == null ? "登陆失败，请联系管理员" : message, "关闭");
                }
            }
            catch (Exception e)
            {
                // A null InnerException covers errors raised directly rather than wrapped by
                // `.Result`, such as a JSON parse error or a missing field. These show the
                // no-response text. Wrapped HTTP errors show the inner message instead.
                if (e.InnerException == null)
                {
                    DialogWindow.Show(this, "服务器无响应，请联系管理员", "关闭");
                }
                else
                {
                    String errMsg = e.InnerException.Message;
                    DialogWindow.Show(this, "发生错误：" + errMsg, "关闭");
                }
            }
        }

        /**
         * 登录结果回调
         */
        private void OnLogin(bool result, JCClientReason reason)
        {
            // Only JC_CLIENT_REASON_OK maps to null, so null means success here.
            String errMsg = GetClientReasonFromJCSDK(reason);
            if (errMsg == null)
            {
                // Saves the trimmed text from the boxes. On the web auto-login path,
                // AutoLoginFromWeb has already copied the web values into the boxes, so those are
                // what get stored.
                String userName = tbUserName.Text.Trim();
                String passWord = pbPassword.Password.Trim();

                //保存账号密码
                Properties.Settings.Default.UserName = userName;
                Properties.Settings.Default.PassWord = passWord;
                Properties.Settings.Default.Save();
                //登录成功，跳转到主页面
                if (window == null)
                {
                    window = new MainWindow(platformLoginResult);
                    window.Show();
                }
                // Closing also runs OnClosing, which detaches this handler from JCManager.
                Close();
            }
            else
            {
                //登录失败，提示错误信息
                DialogWindow.Show(this, errMsg, "关闭");
            }
        }

        /**
         * JC 登录结果的错误描述
         */
        private String GetClientReasonFromJCSDK(JCClientReason reason)
        {
            // Turns each listed reason into a Chinese message for the error dialog. Reasons not
            // listed fall to the default unknown-error text.
            switch (reason)
            {
                case JCClientReason.JC_CLIENT_REASON_OK:
                    return null;
                case JCClientReason.JC_CLIENT_REASON_UNINITIALIZE:
                    return "登入失败, sdk 未初始化";
                case JCClientReason.JC_CLIENT_REASON_INVALID_VALUE:
                    return "登入失败, 无效参数";
                case JCClientReason.JC_CLIENT_REASON_OPERATION_FAIL:
                    return "登入失败, 函数调用失败";
                case JCClientReason.JC_CLIENT_REASON_REENTRY:
                    return "登入失败, 当前状态无法再次登录";
                case JCClientReason.JC_CLIENT_REASON_TIMEOUT:
                    return "登入失败, 登录超时";
                case JCClientReason.JC_CLIENT_REASON_NET_WORK_ERROR:
                    return "登入失败, 网络异常";
                case JCClientReason.JC_CLIENT_REASON_APPKEY_ERROR:
                    return "登入失败, appkey 错误";
                case JCClientReason.JC_CLIENT_REASON_ACCOUNT_OR_PASSWORD_ERROR:
                    return "登入失败, 账号密码错误";
                case JCClientReason.JC_CLIENT_REASON_HASNO_USER:
                    return "登入失败, 无该用户";
                case JCClientReason.JC_CLIENT_REASON_FORCE_LOGOUT:
                    return "登入失败, 强制登出";
                case JCClientReason.JC_CLIENT_REASON_OTHERS_LOGIN:
                    return "登入失败, 登录其他设备";
                case JCClientReason.JC_CLIENT_REASON_REQUEST_FAIL_LOCAL:
                    return "登入失败, 本地请求失败";
                case JCClientReason.JC_CLIENT_REASON_SEND_FAIL:
                    return "登入失败, 发消息失败";
                case JCClientReason.JC_CLIENT_REASON_SERVER_BUSY:
                    return "登入失败, 服务器忙";
                case JCClientReason.JC_CLIENT_REASON_SERVER_UNREACH:
                    return "登入失败, 服务器不可达";
                case JCClientReason.JC_CLIENT_REASON_SERVER_DENY:
                    return "登入失败, 服务器拒绝(无权限访问)";
                case JCClientReason.JC_CLIENT_REASON_SERVER_BAD_ERROR:
                    return "登入失败, 服务器不可用";
                case JCClientReason.JC_CLIENT_REASON_DNS_ERROR:
                    return "登入失败, DNS 查询错误";
                case JCClientReason.JC_CLIENT_REASON_SERVER_INTERNAL_EXCEPTION:
                    return "登入失败, 服务器内部错误";
                case JCClientReason.JC_CLIENT_REASON_RESOURCES_NO_FIND:
                    return "登入失败, 无资源";
                case JCClientReason.JC_CLIENT_REASON_CAPTCHA_NO_RESPONSE:
                    return "登入失败, 没有回应验证码";
                case JCClientReason.JC_CLIENT_REASON_CAPTCHA_NO_CORRECT:
                    return "登入失败, 无效验证码";
                case JCClientReason.JC_CLIENT_REASON_TOKEN_NOT_MATCH:
                    return "登入失败, Token 不匹配";
                case JCClientReason.JC_CLIENT_REASON_CONSTRUCT_TOKEN_LENGTH_INVALID:
                    return "登入失败, Token 长度无效";
                case JCClientReason.JC_CLIENT_REASON_CONSTRUCT_TOKEN_HAS_NOT_APPSECRET:
                    return "登入失败, Token 未携带 AppSecret";
                case JCClientReason.JC_CLIENT_REASON_CONSTRUCT_TOKEN_PARSE_ERROR:
                    return "登入失败, Token 解析错误";
                case JCClientReason.JC_CLIENT_REASON_RECEIVED_APPKEY_ERROR:
                    return "登入失败, Token 携带的 Appkey 校验错误";
                case JCClientReason.JC_CLIENT_REASON_RECEIVED_ACCOUNT_ERROR:
                    return "登入失败, Token 与账号不匹配";
                case JCClientReason.JC_CLIENT_REASON_RECEIVED_TOKEN_EXPIRE:
                    return "登入失败, Token 已过期";

                case JCClientReason.JC_CLIENT_REASON_OTHER_ERROR:
                    return "登入失败, 其他错误";
                default:
                    return "登入失败, 未知错误";
            }
        }

        /// <summary>
        /// 标题栏鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            //按下左键移动
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Counts title-bar presses made within about 300 ms of each other, used to detect a double
        /// click.
        /// </summary>
        int clickCount;

        /// <summary>
        /// 标题栏鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each press starts its own 300 ms timer that sets the count back to zero. Example:
            // press one makes the count 1; a second press within 300 ms makes it 2, which is even,
            // so the window toggles size and the count resets. If the second press comes after the
            // first press's timer has fired, it counts as 1 again.
            clickCount++;

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (object s , EventArgs e1)=> {
                timer.IsEnabled = false;
                clickCount = 0;
            };
            timer.IsEnabled = true;
            if (clickCount % 2 == 0)
            {
                //标题栏实现最大化
                timer.IsEnabled = false;
                clickCount = 0;
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_min_Click(object sender, RoutedEventArgs e)
        {
            // Minimizes the window.
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_max_Click(object sender, RoutedEventArgs e)
        {
            // Switches between maximized and normal, the same toggle as a title-bar double click.
            if (WindowState == WindowState.Maximized)
                WindowState = WindowState.Normal;
            else
                WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Windows_Keydown(object sender, KeyEventArgs e)
        {
            // Treated as Alt+F4 when the event's key states match F4's current state and Alt is
            // the only modifier held. The handler then closes and returns, so Enter is not
            // checked.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                Close();
                return;
            }
            // Enter runs the same validation and platform login as the login button.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Enter))
            {
                if (!VerifyUserInput())
                    return;
                LoginPlatform();
            }
        }


        /*
         * 清空文本框
         */
        private void btnClearUserName_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the user name box. The saved settings are left unchanged.
            tbUserName.Clear();
        }

        private void btnClearPassword_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the password box. The saved password in settings stays until the next
            // successful login overwrites it.
            pbPassword.Clear();
        }
    }
}
