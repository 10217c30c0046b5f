using pc_obtetia_collaboration.model.login;
using pc_obtetia_collaboration.ui.main;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    /// 登录后的主界面
    public partial class MainWindow : Window
    {
        private Result platformLoginResult;

        private Page1 page1;

        /// <summary>
        /// The four pages stay in their frames for the window's whole life; switching only hides
        /// the others, so Page1 stays in the department channel and keeps answering invitations.
        /// Hidden, not Collapsed, so all four pages load with the window: Page4's Loaded hands the
        /// saved resolution and devices to the SDK.
        /// </summary>
        public MainWindow(Result platformLoginResult)
        {
            this.platformLoginResult = platformLoginResult;
            InitializeComponent();
            page1 = new Page1(platformLoginResult) { Tag = this };
            frame1.Content = page1;
            frame2.Content = new Page2() { Tag = this };
            frame3.Content = new Page3(platformLoginResult) { Tag = this };
            frame4.Content = new Page4() { Tag = this };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            page1.InitializeDelegate(false);
        }

        private void rbPage_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized)
                return;
            frame1.Visibility = rbPage1.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
            frame2.Visibility = rbPage2.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
            frame3.Visibility = rbPage3.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
            frame4.Visibility = rbPage4.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// The list leaves groupId set once it has opened a session; then this window closes, and
        /// closing that session brings back a MainWindow.
        /// </summary>
        private void btnMeettingList_Click(object sender, RoutedEventArgs e)
        {
            MeettingListWindow meettingListWindow = new MeettingListWindow(platformLoginResult, OnFullScreenWindowClosingEventHandler);
            meettingListWindow.Closed += (s, args) =>
            {
                if (meettingListWindow.groupId != null)
                {
                    Close();
                }
            };
            meettingListWindow.Show();
        }

        private void OnFullScreenWindowClosingEventHandler(object sender, CancelEventArgs e)
        {
            Console.WriteLine("MainWindow OnFullScreenWindowClosingEventHandler");
            MainWindow mainWindow = new MainWindow(platformLoginResult);
            mainWindow.Show();
            mainWindow.Activate();
        }
    }
}
