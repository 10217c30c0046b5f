/*
 * Shows the members of the department media channel named by the login result's deptId and starts
 * or accepts calls from it. On load the page re-subscribes to the shared JCManager events and
 * joins that channel with local audio and video upload switched off. It then sends a PC presence
 * message to every user in the login list. The member list is rebuilt from the channel's
 * participants whenever the join result or a participant change arrives. A call or invitation
 * first leaves the department channel with a one-shot leave handler attached, and that handler
 * opens a FullScreenWindow or the incoming-call dialog. The roomId and invitation fields carry a
 * pending invitation from message receipt to the leave and query handlers.
 */
using JCSample.JCWrapper;
using JCSDK;
using JCSDK.JCClient;
using JCSDK.JCMediaChannel;
using pc_obtetia_collaboration.model;
using pc_obtetia_collaboration.model.login;
using pc_obtetia_collaboration.ui.dialog;
using pc_obtetia_collaboration.ui.main.call;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Media;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// homepage.xaml 的交互逻辑
    /// </summary>
    public partial class Page1 : Page
    {
        /// <summary>
        /// Bound to lbxMembers and refilled in place by RefreshList, so the ListBox always shows
        /// this same collection instance.
        /// </summary>
        private readonly ObservableCollection<MemberItem> items = new ObservableCollection<MemberItem>();

        /// <summary>
        /// Set only when an invitation message (8888 or 20000) arrives; while it is null,
        /// OnInvitationLeave and OnBeCalledLeave return without showing the dialog. Nothing in this
        /// class sets it back to null.
        /// </summary>
        private string roomId;
        private string invitationDisplayName;
        private string invitationUserId;
        private Result platformLoginResult;

        private FullScreenWindow fullScreenWindow;

        /// <summary>
        /// Each read builds a new delegate, but delegates with the same target and method compare
        /// equal, so the -= calls in InitializeDelegate still remove earlier subscriptions.
        /// </summary>
        internal JCManager.DgOnJoin dgOnJoin => OnJoin;
        internal JCManager.DgOnLogout dgOnLogout => OnLogout;
        internal JCManager.DgOnLeave dgOnLeave => OnLeave;
        /// <summary>
        /// These three leave handlers share the DgOnLeave type with OnLeave. They are attached just
        /// before a leave() call elsewhere in this class, never by InitializeDelegate(true), and
        /// are removed by InitializeDelegate(false).
        /// </summary>
        internal JCManager.DgOnLeave dgOnCallingLeave => OnCallingLeave;
        internal JCManager.DgOnLeave dgInvitationLeave => OnInvitationLeave;
        internal JCManager.DgOnLeave dgBeCalledLeave => OnBeCalledLeave;
        internal JCManager.DgOnParticipantJoin dgOnParticipantJoin => OnParticipantJoin;
        internal JCManager.DgOnParticipantLeft dgOnParticipantLeft => OnParticipantLeft;
        internal JCManager.DgOnOnlineMessageReceive dgOnOnlineMessageReceive => OnOnlineMessageReceive;
        internal JCManager.DgOnQuery dgOnQuery => OnQuery;


        internal CancelEventHandler onFullScreenWindowClosingEventHandler => OnFullScreenWindowClosingEventHandler;
        internal RoutedEventHandler onLoadedRoutedEventHandler => LoadedRoutedEventHandler;
        internal RoutedEventHandler onUnloadedRoutedEventHandler => UnloadedRoutedEventHandler;

        /// <summary>
        /// The login result must supply helmetYcxz.deptId, which is used as the channel id in every
        /// join and leave check, and userList, which receives the presence broadcast.
        /// </summary>
        public Page1(Result platformLoginResult)
        {
            this.platformLoginResult = platformLoginResult;
            InitializeComponent();
            Loaded += onLoadedRoutedEventHandler;
            Unloaded += onUnloadedRoutedEventHandler;
        }

        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("page1 LoadedRoutedEventHandler");
            // Removing before adding keeps repeated Loaded events from stacking duplicate
            // handlers, and also drops any leftover call, invitation or query handler.
            InitializeDelegate(false);
            InitializeDelegate(true);
            JoinRoom();
        }

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            // Only logs; the JCManager subscriptions stay attached after the page unloads.
            Console.WriteLine("page1 UnloadedRoutedEventHandler");
        }

        /// <summary>
        /// true attaches the six base handlers. false removes those six plus the three one-shot
        /// leave handlers and the query handler, so it also serves as a full reset. Removing a
        /// delegate that is not attached leaves the list unchanged.
        /// </summary>
        public void InitializeDelegate(bool init)
        {
            if (init)
            {
                JCManager.Shared().dgOnJoin += dgOnJoin;
                JCManager.Shared().dgOnLogout += dgOnLogout;
                JCManager.Shared().dgOnLeave += dgOnLeave;
                JCManager.Shared().dgOnParticipantJoin += dgOnParticipantJoin;
                JCManager.Shared().dgOnParticipantLeft += dgOnParticipantLeft;
                JCManager.Shared().dgOnOnlineMessageReceive += dgOnOnlineMessageReceive;
            }
            else
            {
                JCManager.Shared().dgOnJoin -= dgOnJoin;
                JCManager.Shared().dgOnLogout -= dgOnLogout;
                JCManager.Shared().dgOnLeave -= dgOnLeave;
                JCManager.Shared().dgOnLeave -= dgOnCallingLeave;
                JCManager.Shared().dgOnLeave -= dgInvitationLeave;
                JCManager.Shared().dgOnLeave -= dgBeCalledLeave;
                JCManager.Shared().dgOnParticipantJoin -= dgOnParticipantJoin;
                JCManager.Shared().dgOnParticipantLeft -= dgOnParticipantLeft;
                JCManager.Shared().dgOnOnlineMessageReceive -= dgOnOnlineMessageReceive;
                JCManager.Shared().dgOnQuery -= dgOnQuery;
            }
        }

        private void JoinRoom()
        {
            // Marks the local participant with the PC custom state, the same value RefreshList
            // maps to the PC icon.
            JCManager.Shared().MediaChannel.setCustomState(JCMediaChannelCustomState.JCMediaChannelCustomStatePC, JCManager.Shared().MediaChannel.selfParticipant);
            // The outcome is handled in OnJoin, which also refreshes the list again.
            JCManager.Shared().MediaChannel.join(platformLoginResult.helmetYcxz.deptId, new JCSDK.JCMediaChannel.JCMediaChannel.JoinParam());
            RefreshList();
        }

        private void OnJoin(bool result, JCMediaChannelReason reason, string channelId)
        {
            // Only a successful join of the department channel takes this branch. A successful
            // join of any other channel id falls to the else branch, where the Succeed reason
            // shows nothing.
            if (channelId.Equals(platformLoginResult.helmetYcxz.deptId) && result)
            {
                // The page only tracks presence here, so no local audio or video is sent to the
                // channel.
                JCManager.Shared().MediaChannel.uploadLocalAudio = false;
                JCManager.Shared().MediaChannel.uploadLocalVideo = false;
                JCManager.Shared().MediaChannel.enableUploadAudioStream(false);
                JCManager.Shared().MediaChannel.enableUploadVideoStream(false);
                var selfUserId = JCManager.Shared().client.userId;
                // The local account is found by matching the client userId against userAcount. If
                // no entry matches, no presence message is sent.
                var selfUser = platformLoginResult.userList.Find((u) => u.userAcount == selfUserId);
                if (selfUser != null)
                    foreach (User u in platformLoginResult.userList)
                    {
                        // Message type 50001 carries the sender's account, realname or
                        // userLoginName when realname is null, and the PC state. It is sent to
                        // every entry in userList.
                        var bean = new OnlineMsgBean("50001", selfUser.userAcount, selfUser.realname ?? selfUser.userLoginName, (int)JCMediaChannelCustomState.JCMediaChannelCustomStatePC);
                        var json = new JavaScriptSerializer().Serialize(bean);
                        JCManager.Shared().client.sendOnlineMessage(u.userAcount, json);
                    }
            }
            else
            {
                // Tag is expected to hold the MainWindow. A null Tag passes through the cast, and
                // a Tag of any other type throws.
                MainWindow mainWindow = (MainWindow)Tag;
                // Maps each failure reason to a dialog text. Succeed shows nothing, and any reason
                // not listed gets the generic join-failure text.
                switch (reason)
                {
                    case JCMediaChannelReason.JCMediaChannelReasonSucceed:
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonAccountOffline:
                        DialogWindow.Show(mainWindow, "账号未登录", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonNetworkTimeout:
                        DialogWindow.Show(mainWindow, "连接超时", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonNotLogin:
                        DialogWindow.Show(mainWindow, "账号未登录", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonNotOperate:
                        DialogWindow.Show(mainWindow, "函数调用失败", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonOriginalProcessNotExit:
                        DialogWindow.Show(mainWindow, "您上次未正常退出，请耐心等待一分钟后再登录", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonOtherClientInThisAccount:
                        DialogWindow.Show(mainWindow, "您的帐号已在其他设备登录", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonOutline:
                        DialogWindow.Show(mainWindow, "您已掉线，请重新登录", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonQuitChannel:
                        DialogWindow.Show(mainWindow, "您已退出当前频道", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonRoomClose:
                        DialogWindow.Show(mainWindow, "您加入的频道已关闭", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonRoomFull:
                        DialogWindow.Show(mainWindow, "您加入的频道已满", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonSubTokenFailed:
                        DialogWindow.Show(mainWindow, "授权无效", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonSystemError:
                        DialogWindow.Show(mainWindow, "服务器错误，请联系管理员", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonSystenParamError:
                        DialogWindow.Show(mainWindow, "参数异常，请联系管理员", "关闭");
                        break;
                    case JCMediaChannelReason.JCMediaChannelReasonUnknown:
                        DialogWindow.Show(mainWindow, "其他错误，请联系管理员", "关闭");
                        break;
                    default:
                        DialogWindow.Show(mainWindow, "房间加入失败", "关闭");
                        break;
                }
            }
            RefreshList();
        }

        /// <summary>
        /// Only a login conflict or a session failure is acted on. Closing the dialog logs out,
        /// detaches every handler, closes the main window and shuts the application down. Other
        /// reasons are ignored.
        /// </summary>
        public void OnLogout(JCClientReason reason)
        {
            MainWindow mainWindow;
            switch (reason)
            {
                case JCClientReason.JCClientReasonLoginConflict:
                case JCClientReason.JCClientReasonSessionFailed:
                    mainWindow = (MainWindow)Tag;
                    DialogWindow.Show(mainWindow, "警告: 您的帐号在其他地方登录，程序即将关闭", "关闭程序", () =>
                     {
                         JCManager.Shared().client.logout();
                         InitializeDelegate(false);
                         if (mainWindow != null)
                             mainWindow.Close();
                         Application.Current.Shutdown();
                     });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Always subscribed, so it also sees the leaves started by the call and invitation flows.
        /// Only the Outline reason triggers the same shutdown path as OnLogout; every other reason
        /// falls through.
        /// </summary>
        private void OnLeave(JCMediaChannelReason reason, string channelId)
        {
            Console.WriteLine("page1 OnLeave");
            switch (reason)
            {
                case JCMediaChannelReason.JCMediaChannelReasonOutline:
                    {
                        MainWindow mainWindow = (MainWindow)Tag;
                        DialogWindow.Show(mainWindow, "警告: 您已离线，请检查网络后重新开启程序", "关闭程序", () =>
                        {
                            JCManager.Shared().client.logout();
                            InitializeDelegate(false);
                            if (mainWindow != null)
                                mainWindow.Close();
                            Application.Current.Shutdown();
                        });
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the whole list on every call. A null participant list counts as empty, the icon
        /// is picked from customState, and the local participant is skipped. Example: participants
        /// self (PC), A (YCXZ) and B (any other state) give two items, A with the helmet icon and B
        /// with the web icon. Clearing the items also drops the current selection.
        /// </summary>
        private void RefreshList()
        {
            items.Clear();
            List<JCMediaChannelParticipant> participantList = JCManager.Shared().MediaChannel.getParticipants();
            for (int i = 0, l = participantList == null ? 0 : participantList.Count; i < l; i++)
            {
                JCMediaChannelParticipant participant = participantList[i];
                String image;
                switch (participant.customState)
                {
                    case JCMediaChannelCustomState.JCMediaChannelCustomStateYCXZ:
                        image = "/images/头盔端图标@2x.png";
                        break;
                    case JCMediaChannelCustomState.JCMediaChannelCustomStateAPP:
                        image = "/images/app端图标@2x.png";
                        break;
                    case JCMediaChannelCustomState.JCMediaChannelCustomStatePC:
                        image = "/images/PC端图标@2x.png";
                        break;
                    default:
                        image = "/images/web端图标@2x.png";
                        break;
                }
                if (!participant.isSelf)
                {
                    MemberItem m = new MemberItem("/images/头像@2x.png", participant.userId, participant.displayName, image, participant.customState);
                    items.Add(m);
                }
            }
            lbxMembers.ItemsSource = items;
        }

        /// <summary>
        /// Both participant events ignore their argument and rebuild the full list.
        /// </summary>
        private void OnParticipantJoin(JCMediaChannelParticipant participant)
        {
            RefreshList();
        }

        private void OnParticipantLeft(JCMediaChannelParticipant participant)
        {
            RefreshList();
        }

        /// <summary>
        /// Attached by BtnCall_Click. It acts only when the department channel reports QuitChannel.
        /// InitializeDelegate(false) detaches this handler too, so a later leave does not open a
        /// second window.
        /// </summary>
        private void OnCallingLeave(JCMediaChannelReason reason, string channelId)
        {
            if (reason == JCMediaChannelReason.JCMediaChannelReasonQuitChannel
                && channelId.Equals(platformLoginResult.helmetYcxz.deptId))
            {
                InitializeDelegate(false);
                if (fullScreenWindow != null)
                {
                    // The old window's Closing handler is detached first so that closing it here
                    // does not create an extra MainWindow.
                    fullScreenWindow.Closing -= onFullScreenWindowClosingEventHandler;
                    fullScreenWindow.Close();
                }
                ObservableCollection<MemberItem> selectedItems = new ObservableCollection<MemberItem>();
                // The selection is copied while the main window is still open, because that window
                // is closed below. The new MainWindow is created later, when the full-screen
                // window closes.
                for (var i = 0; i < lbxMembers.SelectedItems.Count; i++)
                {
                    MemberItem memberItem = lbxMembers.SelectedItems[i] as MemberItem;
                    selectedItems.Add(memberItem);
                }
                fullScreenWindow = new FullScreenWindow(JCManager.Shared().MediaChannel.selfParticipant.userId, selectedItems, platformLoginResult);
                fullScreenWindow.Show();
                fullScreenWindow.Closing += onFullScreenWindowClosingEventHandler;
                MainWindow mainWindow = (MainWindow)Tag;
                if (mainWindow != null)
                    mainWindow.Close();
            }
        }

        /// <summary>
        /// Attached after message type 20000. It stays attached until InitializeDelegate(false)
        /// runs in a dialog callback or in OnQuery.
        /// </summary>
        private void OnInvitationLeave(JCMediaChannelReason reason, string channelId)
        {
            if (roomId == null) {
                return;
            }
            if (reason == JCMediaChannelReason.JCMediaChannelReasonQuitChannel && string.Equals(channelId, platformLoginResult.helmetYcxz.deptId))
            {
                ShowBeCalledDialog();
            }
        }

        /// <summary>
        /// Behaves the same as OnInvitationLeave; the only difference is that it is attached after
        /// message type 8888.
        /// </summary>
        private void OnBeCalledLeave(JCMediaChannelReason reason, string channelId)
        {
            if (roomId == null) {
                return;
            }
            if (reason == JCMediaChannelReason.JCMediaChannelReasonQuitChannel && string.Equals(channelId, platformLoginResult.helmetYcxz.deptId))
            {
                ShowBeCalledDialog();
            }
        }

        /// <summary>
        /// The first callback queries the invited room and attaches OnQuery to handle the answer.
        /// The other two send a hangup for roomId, reset the subscriptions and rejoin the
        /// department channel.
        /// </summary>
        private void ShowBeCalledDialog()
        {
            OnCallingWindow onCallingWindow = new OnCallingWindow(invitationDisplayName, invitationUserId, () =>
             {
                 JCManager.Shared().MediaChannel.query(roomId);
                 JCManager.Shared().dgOnQuery += dgOnQuery;
             }, () =>
             {
                 JCManager.Shared().sendAccountHangupMessage(roomId);
                 InitializeDelegate(false);
                 InitializeDelegate(true);
                 JoinRoom();
             }, () =>
             {
                 JCManager.Shared().sendAccountHangupMessage(roomId);
                 InitializeDelegate(false);
                 InitializeDelegate(true);
                 JoinRoom();
             });
            onCallingWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            onCallingWindow.Topmost = true;
            // Places the dialog at the bottom-right of the work area. For example, a 1920×1040
            // work area and a 400×300 window give Left 1520 and Top 740. ShowDialog blocks until
            // the dialog closes.
            onCallingWindow.Left = SystemParameters.WorkArea.Width - onCallingWindow.Width;
            onCallingWindow.Top = SystemParameters.WorkArea.Height - onCallingWindow.Height;
            onCallingWindow.ShowDialog();
        }

        /// <summary>
        /// Returns to the member view with a fresh MainWindow built from the same login result.
        /// </summary>
        private void OnFullScreenWindowClosingEventHandler(object sender, EventArgs e)
        {
            fullScreenWindow.Closing -= onFullScreenWindowClosingEventHandler;
            MainWindow mainWindow = new MainWindow(platformLoginResult);
            mainWindow.Show();
            mainWindow.Activate();
        }

        /// <summary>
        /// Sends a call message to each selected member who is not the local user, then leaves the
        /// department channel. OnCallingLeave opens the call window once the leave reports
        /// QuitChannel. With nothing selected, the leave still happens and the window opens with an
        /// empty member list.
        /// </summary>
        private void BtnCall_Click(object sender, RoutedEventArgs e)
        {
            for (var i = 0; i < lbxMembers.SelectedItems.Count; i++)
            {
                MemberItem memberItem = lbxMembers.SelectedItems[i] as MemberItem;
                if (!JCManager.Shared().client.isSelf(memberItem.UserId))
                {
                    JCManager.Shared().sendAccountCallMessage(memberItem.UserId);
                }
            }
            // Attached before leave() so the leave result reaches OnCallingLeave.
            JCManager.Shared().dgOnLeave += dgOnCallingLeave;
            JCManager.Shared().MediaChannel.leave();
        }

        private void OnOnlineMessageReceive(string userId, string content)
        {
            // Messages from the local user are ignored. A message that deserializes to null or has
            // no roomId is dropped, and any msgType other than 8888 or 20000 is ignored.
            if (!JCManager.Shared().client.isSelf(userId))
            {
                var messageBean = new JavaScriptSerializer().Deserialize<OnlineMsgBean>(content);
                if (messageBean == null || messageBean.roomId == null)
                {
                    return;
                }
                var msgType = messageBean.msgType;
                var roomId = messageBean.roomId;
                var displayName = messageBean.displayName;
                switch (msgType)
                {
                    case "8888":
                        {
                            SystemSounds.Asterisk.Play();
                            // Stores the invitation in the fields, not in the local roomId that
                            // shadows the field name, so the leave and query handlers can read it.
                            this.roomId = roomId;
                            invitationUserId = userId;
                            invitationDisplayName = displayName;
                            JCManager.Shared().dgOnLeave += dgBeCalledLeave;
                            JCManager.Shared().MediaChannel.leave();
                            break;
                        }
                    case "20000":
                        {
                            SystemSounds.Asterisk.Play();
                            this.roomId = roomId;
                            invitationUserId = userId;
                            invitationDisplayName = displayName;
                            JCManager.Shared().dgOnLeave += dgInvitationLeave;
                            JCManager.Shared().MediaChannel.leave();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// One-shot: it detaches itself first. If the room has no clients, it shows a dialog and
        /// rejoins the department channel. Otherwise it opens a FullScreenWindow on the queried
        /// channel with an empty member list and closes the main window.
        /// </summary>
        private void OnQuery(int operationId, bool result, JCMediaChannelReason reason, JCMediaChannelQueryInfo queryInfo)
        {
            JCManager.Shared().dgOnQuery -= dgOnQuery;
            if (result)
            {
                var channelId = queryInfo.channelId;
                var roomCount = queryInfo.clientCount;
                MainWindow mainWindow = (MainWindow)Tag;
                if (roomCount == 0)
                {
                    DialogWindow.Show(mainWindow, "协作不存在或全部成员已退出", "关闭");
                    InitializeDelegate(false);
                    InitializeDelegate(true);
                    JoinRoom();
                }
                else
                {
                    InitializeDelegate(false);
                    if (fullScreenWindow != null)
                    {
                        fullScreenWindow.Closing -= onFullScreenWindowClosingEventHandler;
                        fullScreenWindow.Close();
                    }
                    fullScreenWindow = new FullScreenWindow(channelId, new ObservableCollection<MemberItem>(), platformLoginResult);
                    fullScreenWindow.Show();
                    fullScreenWindow.Closing += onFullScreenWindowClosingEventHandler;
                    if (mainWindow != null)
                        mainWindow.Close();
                }
            }
            else
            {
                // A failed query declines the invitation with a hangup and rejoins the department
                // channel.
                JCManager.Shared().sendAccountHangupMessage(roomId);
                InitializeDelegate(false);
                InitializeDelegate(true);
                JoinRoom();
                RefreshList();
            }
        }

        /// <summary>
        /// Copies the ListBox selection into each MemberItem's IsSelected flag. It clears every
        /// flag first, so deselected items are reset as well.
        /// </summary>
        private void lbxMembers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            for (var i = 0; i < lbxMembers.Items.Count; i++)
            {
                MemberItem memberItem = lbxMembers.Items[i] as MemberItem;
                memberItem.IsSelected = false;
            }
            for (var i = 0; i < lbxMembers.SelectedItems.Count; i++)
            {
                MemberItem memberItem = lbxMembers.SelectedItems[i] as MemberItem;
                memberItem.IsSelected = true;
            }
            // Re-renders the item templates so the new IsSelected values are shown.
            lbxMembers.Items.Refresh();
        }
    }
}
