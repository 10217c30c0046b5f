using pc_obtetia_collaboration.control.registery;
using pc_obtetia_collaboration.ui;
using pc_obtetia_collaboration.ui.dialog;
using System;
using System.Collections;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string ClassName, string WindowName);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(int hWnd);
     



        public App() : base()
        {
           
            // Handled is never set in the handler, so WPF still treats the exception as unhandled
            // once the message box closes.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        }


        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            System.Windows.MessageBox.Show(e.Exception.StackTrace);
        }

        /// <summary>
        /// 程序启动时 判断是否之前已启动过应用，启动过则进行提示(弹框显示已启动过)
        /// </summary>  
        protected override void OnStartup(StartupEventArgs e)
        {
            // Set before anything else so relative paths resolve against the executable's folder,
            // whatever directory the process was launched from.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            base.OnStartup(e);
            AddToRegistery();
            // Arguments are parsed before the duplicate-process check, so a second launch still
            // saves the web credentials to settings before it exits.
            parseRunningArgs(e);
            string versionStr = ResourceAssembly.GetName().Version.ToString();
            Console.WriteLine($"程序启动 当前版本号：{versionStr}");



            Process current = Process.GetCurrentProcess();
            // Counts every process that shares this executable's name, including the current one,
            // so more than one means another copy is running.
            var oldProcesses = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

            if (oldProcesses.Length > 1)
            {
                DialogWindow.Show(null, "当前程序已在运行，请勿重复运行", "关闭");
                foreach (Process process in oldProcesses)
                {
                    if (process.Id != current.Id)
                    {
                        // Brings each other copy to the front; this process then ends with exit
                        // code 1 without initializing the SDK.
                        SetForegroundWindow((int)process.MainWindowHandle);
                    }
                }
                Environment.Exit(1);
            }
            else
            {
                // Only the single running instance reaches this initialization; OnExit later stops
                // and destroys the same shared manager.
                JCSample.JCWrapper.JCManager.Shared().Initialize(this);
            }


        }

        protected override void OnExit(ExitEventArgs e)
        {
           
            base.OnExit(e);

            JCSample.JCWrapper.JCManager.Shared().MediaChannel?.stop();

            JCSample.JCWrapper.JCManager.Shared().destroy();
        }


        private void AddToRegistery()
        {
            Registery.RegeditOpenCommand();
        }

        private void printRuningArgs(StartupEventArgs e)
        {
            String argsStr ="启动参数：";
            foreach (String arg in e.Args)
            {
                argsStr += arg;
                // The separator depends on the total count, not the position, so arguments a and b
                // give 启动参数：a|b| with a trailing bar, while a single argument gets none.
                if (e.Args.Length >= 2)
                {
                    argsStr +="|";
                }
            }
            MessageBox.Show(argsStr);
        }

        /// <summary>
        /// 解析启动参数，保存网页传入的账号和密码
        /// </summary>  
        /// <param name="e">参数</param>
        private void parseRunningArgs(StartupEventArgs e)
        {
            //启动参数
            String args = "";
            if (e.Args.Length > 0)
            {
                // Only the first argument is read; any others are ignored.
                args = e.Args[0];
            }
            //collaboration://login/(协议目录)/?userName=xxx&passWord=xxx(请求参数)
            String urlPrefix = "collaboration://login/?";

            if (args.StartsWith(urlPrefix))
            {
                String paramStr = args.Replace(urlPrefix, "");
                //请求参数
                String[] paramsArr = paramStr.Split('&');
                //转换为键值对
                Hashtable paramsHt = new Hashtable();
                foreach (String param in paramsArr)
                {
                    // The limit of 2 keeps any later '=' in the value: passWord=a=b yields key
                    // passWord and value a=b. Pieces without '=' are skipped, and a repeated key
                    // keeps its last value.
                    String[] paramArr = param.Split(new[] { '=' }, 2);
                    if (paramArr.Length < 2)
                    {
                        continue;
                    }
                    // Values are percent-decoded, so userName=a%20b stores a, a space and b.
                    paramsHt[paramArr[0]] = Uri.UnescapeDataString(paramArr[1]);
                }

                if (paramsHt.ContainsKey("userName"))
                {
                    String userName = (string) paramsHt["userName"];
                    pc_obtetia_collaboration.Properties.Settings.Default.UserNameFromWeb = userName;
                    pc_obtetia_collaboration.Properties.Settings.Default.Save();
                }
                if (paramsHt.ContainsKey("passWord"))
                {
                    String passWord = (string) paramsHt["passWord"];
                    pc_obtetia_collaboration.Properties.Settings.Default.PasswordFromWeb = passWord;
                    pc_obtetia_collaboration.Properties.Settings.Default.Save();
                }

            }
        }
    }
}
