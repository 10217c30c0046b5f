/*
 * Shows the collaborations running in media channels whose ids are the logged-in user's contact
 * accounts, and lets the user join one. On load it attaches query and participant callbacks to the
 * shared manager and queries every account in userList plus the user's own id. Each successful
 * answer with clients becomes an entry keyed by channel id, and the list box is rebuilt from that
 * dictionary. Joining asks for confirmation, re-queries the chosen channel through OnJoinQuery,
 * leaves the current channel, and on the leave callback opens FullScreenWindow for it and closes
 * this window.
 */
using JCSample.JCWrapper;
using JCSDK;
using pc_obtetia_collaboration.model;
using pc_obtetia_collaboration.model.login;
using pc_obtetia_collaboration.model.main;
using pc_obtetia_collaboration.ui.dialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static JCSample.JCWrapper.JCManager;

namespace pc_obtetia_collaboration.ui.main {
    /// <summary>
    /// MeettingListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MeettingListWindow : Window {
        /// <summary>
        /// Each read makes a new delegate; -= still removes the earlier one because delegates with
        /// the same target and method compare equal.
        /// </summary>
        internal DgOnQuery dgOnQuery => new DgOnQuery(OnQuery);

        internal DgOnQuery dgOnJoinQuery => new DgOnQuery(OnJoinQuery);

        internal DgOnLeave dgOnLeave => new DgOnLeave(OnLeave);

        internal DgOnParticipantUpdate dgOnParticipantUpdate => new DgOnParticipantUpdate(OnParticipantUpdate);

        internal RoutedEventHandler onLoadedRoutedEventHandler => new RoutedEventHandler(LoadedRoutedEventHandler);
        internal RoutedEventHandler onUnloadedRoutedEventHandler => new RoutedEventHandler(UnloadedRoutedEventHandler);
        private readonly ObservableCollection<MeettingListItem> items = new ObservableCollection<MeettingListItem>();

        /// <summary>
        /// One entry per channel id; a newer answer replaces the old entry, and entries go away
        /// only when the whole dictionary is cleared.
        /// </summary>
        private readonly Dictionary<string, MeettingListItem> keyValues = new Dictionary<string, MeettingListItem>();

        private Result platformLoginResult;

        /// <summary>
        /// Host account of the collaboration being joined; handed to FullScreenWindow in OnLeave
        /// and cleared on cancel, on an empty channel or by the close button.
        /// </summary>
        public string groupId;

        private FullScreenWindow fullScreenWindow;

        private System.ComponentModel.CancelEventHandler onFullScreenWindowClosingEventHandler;

        public MeettingListWindow(Result platformLoginResult, System.ComponentModel.CancelEventHandler onFullScreenWindowClosingEventHandler) {
            this.platformLoginResult = platformLoginResult;
            this.onFullScreenWindowClosingEventHandler = onFullScreenWindowClosingEventHandler;
            InitializeComponent();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Loaded += onLoadedRoutedEventHandler;
            this.Unloaded += onUnloadedRoutedEventHandler;
        }

        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e) {
            Console.WriteLine("MeettingListWindow LoadedRoutedEventHandler");
            InitializeDelegate(true);
            init();
        }

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e) {
            Console.WriteLine("MeettingListWindow UnloadedRoutedEventHandler");
            InitializeDelegate(false);
        }

        #region core
        private void init() {
            // 依次 查询 参会人
            foreach (User user in platformLoginResult.userList) {
                Shared().MediaChannel.query(user.userAcount);
            }
            // 查询 -- 可选 ， 方便调试
            Shared().MediaChannel.query(Shared().client.userId);
        }
        #endregion

        #region 绑定事件
        /// <summary>
        /// Detaching also removes the join callback and this window's Closing handler; removing a
        /// delegate that was never added has no effect.
        /// </summary>
        private void InitializeDelegate(bool init) {
            if (init) {
                Shared().dgOnQuery += dgOnQuery;
                Shared().dgOnParticipantUpdate += dgOnParticipantUpdate;
            } else {
                Shared().dgOnQuery -= dgOnQuery;
                Shared().dgOnQuery -= dgOnJoinQuery;
                Shared().dgOnParticipantUpdate -= dgOnParticipantUpdate;
                this.Closing -= onFullScreenWindowClosingEventHandler;
            }
        }
        #endregion

        #region Sdk回调
        /// <summary>
        /// The channel id is a host account: its User comes from helmetYcxz for the user's own
        /// channel and from userList otherwise, and the participants become up to five avatar
        /// entries.
        /// </summary>
        private void OnQuery(int operationId, bool result, JCSDK.JCMediaChannel.JCMediaChannelReason reason, JCSDK.JCMediaChannel.JCMediaChannelQueryInfo queryInfo) {
            // A failed query adds nothing, but the list is still resynced below.
            if (result) {
                string channelId = queryInfo.channelId;
                int clientCount = queryInfo.clientCount;
                List<string> participants = queryInfo.participants;
                if (clientCount == 0) {
                    // 自己邀请的参会人, 正常情况下不会出现清空
                    return;
                }
                User channelInfo;
                if (Shared().client.isSelf(channelId)) {
                    channelInfo = platformLoginResult.helmetYcxz;
                } else {
                    channelInfo = platformLoginResult.userList.Find(u => u.userAcount == channelId);
                }
                ObservableCollection<MeettingMember> meettingMembers = new ObservableCollection<MeettingMember>();
                // The host is taken first, so it keeps its own entry however late it is listed.
                foreach (var userId in participants.OrderBy(p => !string.Equals(p, channelId))) {
                    User user = platformLoginResult.userList.Find(u => u.userAcount == userId);
                    // Matches when a CJK ideograph (U+4E00 to U+9FA5) follows at least one leading
                    // character and no '*' or '//' starts before it; then the avatar shows just
                    // the first character, e.g. 测试 gives 测, while abc shows ABC after ToUpper.
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^((?!(\\*|//)).)+[\\u4e00-\\u9fa5]", System.Text.RegularExpressions.RegexOptions.Singleline);
                    String imageText;
                    if (regex.IsMatch(user?.realname ?? user?.userLoginName ?? userId)) {
                        imageText = (user?.realname ?? user?.userLoginName ?? userId).Substring(0, 1);
                    } else {
                        imageText = user?.realname ?? user?.userLoginName ?? userId;
                    }

                    String displayName = user != null ? (user.realname ?? user.userLoginName) : userId;
                    MeettingMember currentMember;
                    // The first four participants get their own entry; the fifth starts a grouped
                    // entry with More = 1 and no user id.
                    if (meettingMembers.Count < 4) {
                        currentMember = new MeettingMember(userId, displayName, imageText.ToUpper());
                    } else if (meettingMembers.Count == 4) {
                        currentMember = new MeettingMember(null, displayName, imageText.ToUpper(), 1);
                    } else {
                        MeettingMember oldMember = meettingMembers[4];
                        meettingMembers.Remove(oldMember);
                        int more = oldMember.More;
                        ++more;
                        string newUserLoginName = string.Format("{0}, {1}", oldMember.UserLoginName, displayName);
                        string newShortName = string.Format("{0}, {1}", oldMember.ShortName, imageText.ToUpper());
                        currentMember = new MeettingMember(null, newUserLoginName, newShortName, more);
                    }

                    if (string.Equals(userId, channelId)) {
                        meettingMembers.Insert(0, currentMember);
                    } else {
                        meettingMembers.Add(currentMember);
                    }
                }

                // The code treats startTime as milliseconds since 1970: appending four zeros
                // multiplies by 10,000 to get 100 ns ticks, so 1500 becomes 15000000 ticks, 1.5 s,
                // added to the epoch in local time; a zero start shows as empty.
                DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                long val = long.Parse(queryInfo.startTime + "0000");
                TimeSpan toNow = new TimeSpan(val);
                DateTime dt = epoch.Add(toNow);
                string startTime = queryInfo.startTime == 0 ? "" : dt.ToString("yyyy-MM-dd HH:mm:ss");
                MeettingListItem meettingListItem = new MeettingListItem(channelInfo.userAcount, channelInfo.realname ?? channelInfo.userLoginName, startTime, meettingMembers);
                keyValues[channelId] = meettingListItem;
            }
            SyncItemsSource();
        }

        /// <summary>
        /// Rebuilds the bound collection from the dictionary and refreshes the list box, so the
        /// list order follows dictionary enumeration.
        /// </summary>
        private void SyncItemsSource() {
            this.items.Clear();
            foreach (KeyValuePair<string, MeettingListItem> item in keyValues) {
                items.Add(item.Value);
            }
            this.lbxMeettingList.ItemsSource = this.items;
            this.lbxMeettingList.Items.Refresh();
        }

        /// <summary>
        /// Re-queries every channel without clearing keyValues, so entries are replaced as answers
        /// arrive, and entries for channels that no longer answer remain until a refresh.
        /// </summary>
        private void OnParticipantUpdate(JCSDK.JCMediaChannel.JCMediaChannelParticipant participant, JCSDK.JCMediaChannel.JCMediaChannelParticipant.ChangeParam changeParam) {
            init();
        }
        #endregion
        private void btnJoin_Click(object sender, RoutedEventArgs e) {
            MeettingListItem listItem = ((ListBoxItem)lbxMeettingList.ContainerFromElement((Button)sender)).Content as MeettingListItem;
            User user = platformLoginResult.userList.Find(u => u.userAcount == listItem.HostUserAcount);
            DialogWindow.Show(this, string.Format("正在加入 {0} 的协作", user?.realname ?? user?.userLoginName ?? listItem.HostName), "确定", "取消", () => {
                // Detaching the list callbacks first sends this channel's answer to OnJoinQuery
                // alone, leaving the list untouched.
                InitializeDelegate(false);
                this.groupId = listItem.HostUserAcount;
                Shared().MediaChannel.query(groupId);
                Shared().dgOnQuery += dgOnJoinQuery;
            }, () => {
                this.groupId = null;
            });
        }

        /// <summary>
        /// Unsubscribes itself and closes any earlier FullScreenWindow after removing the creator's
        /// closing handler from it, so that close does not reach the handler; it then opens a new
        /// window for groupId with an empty member list and closes this one.
        /// </summary>
        private void OnLeave(JCSDK.JCMediaChannel.JCMediaChannelReason reason, string channelId) {
            Shared().dgOnLeave -= dgOnLeave;
            if (fullScreenWindow != null) {
                fullScreenWindow.Closing -= onFullScreenWindowClosingEventHandler;
                fullScreenWindow.Close();
                fullScreenWindow = null;
            }
            InitializeDelegate(false);
            fullScreenWindow = new FullScreenWindow(groupId, new ObservableCollection<MemberItem>(), platformLoginResult);
            fullScreenWindow.Closing += onFullScreenWindowClosingEventHandler;
            fullScreenWindow.Show();
            this.Close();
        }

        private void OnJoinQuery(int operationId, bool result, JCSDK.JCMediaChannel.JCMediaChannelReason reason, JCSDK.JCMediaChannel.JCMediaChannelQueryInfo queryInfo) {
            // One-shot: it removes itself first, so it handles only the answer to the join query.
            Shared().dgOnQuery -= dgOnJoinQuery;
            if (result) {
                int clientCount = queryInfo.clientCount;
                if (clientCount == 0) {
                    DialogWindow.Show(this, "协作不存在或全部成员已退出", "关闭");
                    // The list handlers were detached on confirm; reattach them for the re-query.
                    this.groupId = null;
                    InitializeDelegate(true);
                    init();
                    return;
                }
                // OnLeave carries on once the current channel has been left.
                Shared().dgOnLeave += dgOnLeave;
                Shared().MediaChannel.leave();
            }
        }

        #region 窗口事件   
        private void Windows_Keydown(object sender, KeyEventArgs e) {
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt) {
                Console.WriteLine("Windows_Keydown Alt+F4");
                this.Close();
            }
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                this.DragMove();
            }
        }

        /// <summary>
        /// Each click starts a new 300 ms timer that resets the count when it ticks, so two clicks
        /// within 300 ms give an even count and toggle maximized.
        /// </summary>
        private int clickCount = 0;
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e) {
            clickCount += 1;
            DispatcherTimer timer = new DispatcherTimer() {
                Interval = new TimeSpan(0, 0, 0, 0, 300)
            };
            timer.Tick += delegate (object s, EventArgs e1) {
                timer.IsEnabled = false;
                clickCount = 0;
            };
            timer.IsEnabled = true;
            if (clickCount % 2 == 0) {
                timer.IsEnabled = false;
                clickCount = 0;
                this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
        }

        private void Btn_min_Click(object sender, RoutedEventArgs e) {
            this.WindowState = WindowState.Minimized;
        }

        private void Btn_max_Click(object sender, RoutedEventArgs e) {
            if (this.WindowState == WindowState.Maximized) {
                this.WindowState = WindowState.Normal;
            } else {
                this.WindowState = WindowState.Maximized;
            }
        }

        private void Btn_close_Click(object sender, RoutedEventArgs e) {
            groupId = null;
            Close();
        }

        #endregion

        /// <summary>
        /// Clearing first drops channels that no longer answer, since OnQuery never removes entries
        /// and skips channels with no clients.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            keyValues.Clear();
            init();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e) {
            keyValues.Clear();
            init();
        }


    }
}
