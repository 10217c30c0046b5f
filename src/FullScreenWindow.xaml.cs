using JCSample.JCWrapper;
using JCSDK;
using JCSDK.JCClient;
using JCSDK.JCMediaChannel;
using JCSDK.JCMediaDevice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Linq;
using System.Web.Script.Serialization;
using DoodlePlugin;
using DoodlePlugin.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using pc_obtetia_collaboration.control.record;
using pc_obtetia_collaboration.model;
using pc_obtetia_collaboration.model.frozen;
using pc_obtetia_collaboration.model.login;
using pc_obtetia_collaboration.model.meeting;
using pc_obtetia_collaboration.ui.dialog;
using Size = System.Windows.Size;
using Point = System.Windows.Point;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// FullScreenWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class FullScreenWindow : Window
    {
        /// <summary>
        /// Orders participants by userId using string.CompareTo, which is culture-sensitive.
        /// InitPreview sorts the channel's participant list with it before assigning tiles, so
        /// while the set of participants stays the same each participant lands in the same tile on
        /// every refresh. A null userId on the left-hand participant throws NullReferenceException.
        /// </summary>
        internal class ParticipantComparer : IComparer<JCMediaChannelParticipant>
        {
            public int Compare(JCMediaChannelParticipant x, JCMediaChannelParticipant y)
            {
                // 比较 x.userId 和 y.userId ，使用字符串的 CompareTo 方法
                return x.userId.CompareTo(y.userId);
            }
        }

        /// <summary>
        /// Orders User objects by userAcount with the culture-sensitive string.CompareTo; a null
        /// userAcount on the left-hand user throws NullReferenceException.
        /// </summary>
        internal class UserComparer : IComparer<User>
        {
            public int Compare(User x, User y)
            {
                // 比较 x.userAcount 和 y.userAcount ，使用字符串的 CompareTo 方法
                return x.userAcount.CompareTo(y.userAcount);
            }
        }

        /// <summary>
        /// Adapts the doodle plugin's callback interface for this window. Closing the doodle is
        /// forwarded to the supplied handler, and every locally drawn action is serialized and
        /// broadcast on the media channel under the type "DATA_TYPE_DOODLE", which OnMessageReceive
        /// on the receiving clients parses back and replays. The pause, restart and will-clean
        /// notifications are accepted and ignored.
        /// </summary>
        private class DoodleCallbackImpl : DoodleCallback
        {
            /// <summary>
            /// Handler run when the doodle window closes; for the instance built by
            /// OnFrozenOffCallback it is OnFrozenOff. It may be null, in which case closing does
            /// nothing.
            /// </summary>
            private System.EventHandler handler;

            public DoodleCallbackImpl(System.EventHandler handler)
            {
                this.handler = handler;
            }

            public void onCloseDoodle()
            {
                // Sender and event args are both null, so the handler must not rely on them;
                // OnFrozenOff does not read them.
                handler?.Invoke(null, null);
            }

            public void onDoodleActionGenerated(DoodleAction doodleAction)
            {
                // The plugin turns the action into a string that its doodleActionFromString
                // counterpart on other clients can turn back into an action.
                string content = DoodlePlugin.Entrance.stringFromDoodleAction(doodleAction);
                // The type string must match the "DATA_TYPE_DOODLE" case in OnMessageReceive, or
                // other clients will not replay the stroke.
                JCManager.Shared().MediaChannel.sendMessage("DATA_TYPE_DOODLE", content, null);
            }

            public void onPauseDoodle()
            {
            }

            public void onRestartDoodle()
            {
            }

            public void onWillCleanDoodle()
            {
            }
        }

        /// <summary>
        /// Each of these properties wraps an instance method and builds a new delegate on every
        /// read. Delegate equality compares target and method, so the -= in
        /// InitializeDelegate(false) still removes the delegate that an earlier += added, even
        /// though the two reads produced different delegate objects.
        /// </summary>
        internal JCManager.DgOnJoin dgOnJoin => OnJoin;
        internal JCManager.DgOnLogout dgOnLogout => OnLogout;
        internal JCManager.DgOnLeave dgOnLeave => OnLeave;
        internal JCManager.DgOnParticipantJoin dgOnParticipantJoin => OnParticipantJoin;
        internal JCManager.DgOnParticipantLeft dgOnParticipantLeft => OnParticipantLeft;
        internal JCManager.DgOnParticipantUpdate dgOnParticipantUpdate => OnParticipantUpdate;
        internal JCManager.DgOnOnlineMessageReceive dgOnOnlineMessageReceive => OnOnlineMessageReceive;
        internal JCManager.DgOnMessageReceive dgOnMessageReceive => OnMessageReceive;
        internal JCManager.DgOnParticipantVolumeChange dgOnParticipantVolumeChange => OnParticipantVolumeChange;
        internal JCManager.DgOnMediaChannelPropertyChange dgOnMediaChannelPropertyChange => OnMediaChannelPropertyChange;
        internal JCManager.DgOnQuery dgOnQuery => OnQuery;
        /// <summary>
        /// Loaded and Unloaded handlers exposed the same way so the constructor can attach them by
        /// property.
        /// </summary>
        internal RoutedEventHandler onLoadedRoutedEventHandler => LoadedRoutedEventHandler;
        internal RoutedEventHandler onUnloadedRoutedEventHandler => UnloadedRoutedEventHandler;
        /// <summary>
        /// Tick handler for the session timer; initTimer removes it before adding it so a repeated
        /// join leaves exactly one subscription.
        /// </summary>
        private System.EventHandler dgEventHandler => timer_Tick;
        private System.EventHandler dgOnFrozenOff => OnFrozenOff;
        /// <summary>
        /// Builds a new callback object on every read, each wrapping OnFrozenOff, so every
        /// DoodlePlugin.Entrance.Show call hands the plugin a fresh callback that ends the
        /// freeze-frame when the doodle window closes.
        /// </summary>
        private DoodleCallback OnFrozenOffCallback => new DoodleCallbackImpl(dgOnFrozenOff);

        /// <summary>
        /// Descriptor for Label.ActualWidth used to watch width changes on fullScreenVideoView and
        /// each tile label; each AddValueChanged in InitializeDelegate(true) has a matching
        /// RemoveValueChanged in InitializeDelegate(false).
        /// </summary>
        private readonly DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualWidthProperty, typeof(Label));
        /// <summary>
        /// Backing store for the chat list; both user chat items and centered system notices are
        /// appended here in arrival order.
        /// </summary>
        private readonly ObservableCollection<ChatItem> messages = new ObservableCollection<ChatItem>();
        /// <summary>
        /// Fires once a second while a session is joined; timer_Tick uses it to show elapsed time
        /// in the title.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(1)
        };
        /// <summary>
        /// Users invited into the session who have not joined yet. The constructor replaces this
        /// initializer with the caller's collection, so additions and removals here change the
        /// caller's collection as well, and the foreach loops over it in OnQuery, CancelInvitation
        /// and btnInvitation_Click need the caller to pass a non-null collection.
        /// </summary>
        private readonly ObservableCollection<MemberItem> invitationUsers = new ObservableCollection<MemberItem>();
        /// <summary>
        /// The six arrays are parallel: index i in each refers to the controls of tile i+1, and all
        /// hold 16 entries filled in the constructor.
        /// </summary>
        private Grid[] gridViews;
        private Label[] videoViews;
        private Label[] labels;
        private Image[] imgPlatforms;
        private Image[] imgNetworkStatuses;
        private Image[] volumes;
        /// <summary>
        /// Channel id to join; the session owner is detected by client.isSelf(groupId), so this
        /// value is also compared as a user id.
        /// </summary>
        private string groupId;
        /// <summary>
        /// Starts equal to groupId. Only the user for whom client.isSelf(presentorId) holds can
        /// open or close the doodle locally in btnDoodle_Click, and initMeettingUserList puts this
        /// user first.
        /// </summary>
        private string presentorId;
        /// <summary>
        /// Source of the user directory (userList) used for display names and of helmetYcxz.deptId
        /// used for the invite query.
        /// </summary>
        private Result platformLoginResult;
        /// <summary>
        /// Set when a join succeeds; timer_Tick subtracts it from the current time for the title
        /// clock.
        /// </summary>
        private DateTime startTime;
        private DateTime currentTime;
        /// <summary>
        /// Number of tiles in the current layout (1, 2, 4, 6, 9 or 16) and the cap on how many
        /// participants InitPreview places. It stays 0 until ChangeViewMode first runs, and
        /// Math.Min(count, 0) would then show no participant tiles.
        /// </summary>
        private int mode;
        /// <summary>
        /// Non-null while a freeze-frame is active and holds the uploaded snapshot's URL;
        /// HandleFrozen paints it into the enlarged view and opens the doodle window on top.
        /// </summary>
        private string frozenImageUrl;
        /// <summary>
        /// Set when the window is minimized during a freeze so that restoring reopens the doodle
        /// window; while set, OnFrozenOff ignores doodle close notifications.
        /// </summary>
        private bool ifDoodleHidden;
        /// <summary>
        /// Title bar clicks counted within a one-second window by TitleBar_MouseDown to detect a
        /// double click.
        /// </summary>
        private int clickCount;
        /// <summary>
        /// canvas1 to canvas16 keep the last video canvas HandlePreview started for each tile and
        /// fullScreenCanvas the one for the enlarged view; imgFrozon_MouseDown snapshots from them,
        /// so a tile that never showed live video leaves its field null and no snapshot is taken.
        /// </summary>
        private JCMediaDeviceVideoCanvas canvas1;
        private JCMediaDeviceVideoCanvas canvas2;
        private JCMediaDeviceVideoCanvas canvas3;
        private JCMediaDeviceVideoCanvas canvas4;
        private JCMediaDeviceVideoCanvas canvas5;
        private JCMediaDeviceVideoCanvas canvas6;
        private JCMediaDeviceVideoCanvas canvas7;
        private JCMediaDeviceVideoCanvas canvas8;
        private JCMediaDeviceVideoCanvas canvas9;
        private JCMediaDeviceVideoCanvas canvas10;
        private JCMediaDeviceVideoCanvas canvas11;
        private JCMediaDeviceVideoCanvas canvas12;
        private JCMediaDeviceVideoCanvas canvas13;
        private JCMediaDeviceVideoCanvas canvas14;
        private JCMediaDeviceVideoCanvas canvas15;
        private JCMediaDeviceVideoCanvas canvas16;
        private JCMediaDeviceVideoCanvas fullScreenCanvas;
        // 录制工具
        private ScreenRecorderTool screenRecorderTool;

        /// <summary>
        /// Stores the session inputs, builds the per-tile control arrays, hides every tile and
        /// defers joining to the Loaded event. The arrays must be built after InitializeComponent
        /// because the named controls are null before it runs.
        /// </summary>
        public FullScreenWindow(string groupId, ObservableCollection<MemberItem> invitationUsers, Result platformLoginResult)
        {
            this.groupId = groupId;
            // The presentor starts as the channel id, so the user whose id equals groupId is
            // treated as presentor.
            this.presentorId = groupId;
            this.platformLoginResult = platformLoginResult;
            this.invitationUsers = invitationUsers;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            gridViews = new Grid[] { gridView1, gridView2, gridView3, gridView4, gridView5, gridView6, gridView7, gridView8, gridView9, gridView10, gridView11, gridView12, gridView13, gridView14, gridView15, gridView16 };
            videoViews = new Label[] { videoView1, videoView2, videoView3, videoView4, videoView5, videoView6, videoView7, videoView8, videoView9, videoView10, videoView11, videoView12, videoView13, videoView14, videoView15, videoView16 };
            labels = new Label[] { lblUserAccount1, lblUserAccount2, lblUserAccount3, lblUserAccount4, lblUserAccount5, lblUserAccount6, lblUserAccount7, lblUserAccount8, lblUserAccount9, lblUserAccount10, lblUserAccount11, lblUserAccount12, lblUserAccount13, lblUserAccount14, lblUserAccount15, lblUserAccount16 };
            imgPlatforms = new Image[] { imgPlatform1, imgPlatform2, imgPlatform3, imgPlatform4, imgPlatform5, imgPlatform6, imgPlatform7, imgPlatform8, imgPlatform9, imgPlatform10, imgPlatform11, imgPlatform12, imgPlatform13, imgPlatform14, imgPlatform15, imgPlatform16 };
            imgNetworkStatuses = new Image[] { imgNetworkStatus1, imgNetworkStatus2, imgNetworkStatus3, imgNetworkStatus4, imgNetworkStatus5, imgNetworkStatus6, imgNetworkStatus7, imgNetworkStatus8, imgNetworkStatus9, imgNetworkStatus10, imgNetworkStatus11, imgNetworkStatus12, imgNetworkStatus13, imgNetworkStatus14, imgNetworkStatus15, imgNetworkStatus16 };
            volumes = new Image[] { imgVolume1, imgVolume2, imgVolume3, imgVolume4, imgVolume5, imgVolume6, imgVolume7, imgVolume8, imgVolume9, imgVolume10, imgVolume11, imgVolume12, imgVolume13, imgVolume14, imgVolume15, imgVolume16 };
            // Runs after the arrays are set, so every tile starts collapsed and empty before the
            // window is first laid out.
            cleanUpPreview();
            // Joining waits for Loaded so event handlers that touch the UI and
            // HandleDoodleLocation's PointToScreen run only on a window that is shown.
            Loaded += onLoadedRoutedEventHandler;
            Unloaded += onUnloadedRoutedEventHandler;
        }

        /// <summary>
        /// Turns on local audio and video upload and volume notifications, subscribes to channel
        /// events and joins. Subscribing before JoinRoom is required because the join result
        /// arrives through dgOnJoin; removing first keeps a second Loaded from doubling every
        /// handler.
        /// </summary>
        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow LoadedRoutedEventHandler");
            JCManager.Shared().MediaChannel.uploadLocalAudio = true;
            JCManager.Shared().MediaChannel.uploadLocalVideo = true;
            JCManager.Shared().MediaChannel.enableUploadAudioStream(true);
            JCManager.Shared().MediaChannel.enableUploadVideoStream(true);
            JCManager.Shared().MediaChannel.volumeChangeNotify = true;
            InitializeDelegate(false);
            InitializeDelegate(true);
            JoinRoom();
        }

        /// <summary>
        /// Only unsubscribes; leaving or stopping the channel is done by the close and hang-up
        /// paths.
        /// </summary>
        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow UnloadedRoutedEventHandler");
            InitializeDelegate(false);
        }

        /// <summary>
        /// Starts screen recording after a successful join when the IfRecorder setting is on. The
        /// recorder is created once with a template that does not auto start, runs from now until
        /// one year from now with PartMinutes of 10, and StartRecording is called on every
        /// successful join, including a rejoin after a broken connection.
        /// </summary>
        private void StartRecorder()
        {
            Console.WriteLine("FullScreenWindow StartRecorder");

            // 配置是否录制
            if (!Properties.Settings.Default.IfRecorder)
            {
                return;
            }

            // 录制
            if (screenRecorderTool == null)
            {
                ScreenRecorderTemplate template = new ScreenRecorderTemplate();
                template.IsAutoStartUp = false;
                template.StartDateTime = DateTime.Now;
                template.StopDateTime = DateTime.Now.AddYears(1);
                template.PartMinutes = 10;
                screenRecorderTool = new ScreenRecorderTool(template);
            }
            screenRecorderTool.StartRecording();
        }

        /// <summary>
        /// Releases the recorder when closing; nothing happens if recording was never started.
        /// </summary>
        private void StopRecorder()
        {
            Console.WriteLine("FullScreenWindow StopRecorder");
            if (screenRecorderTool != null)
            {
                screenRecorderTool.Release();//销毁 - 完成录制
            }
        }
        /// <summary>
        /// Fills the invite list through an asynchronous query. With reset false an existing list
        /// is kept and no query is sent; with reset true the list is cleared first, so it stays
        /// empty until OnQuery assigns a new one and btnInvitation_Click reports the list as not
        /// ready meanwhile.
        /// </summary>
        private void initCallUserList(bool reset)
        {
            Console.WriteLine("FullScreenWindow initCallUserList");
            // reset 强制刷新
            if (reset)
            {
                lbxCallUsers.ItemsSource = null;
            }
            //已经查询过了，初始化部门人员列表
            if (lbxCallUsers.ItemsSource != null)
            {
                return;
            }

            // The returned operation id is not kept, and OnQuery does not check it, so any query
            // result that arrives fills the invite list.
            JCManager.Shared().MediaChannel.query(platformLoginResult.helmetYcxz.deptId);
        }

        /// <summary>
        /// Builds the invite list from a successful query. Each returned id is looked up in
        /// platformLoginResult.userList and ids with no match are skipped; a user already in
        /// invitationUsers gets status "呼叫中" with its button disabled, any other user gets "邀请" and
        /// an enabled button. A failed query or a client count of 0 leaves ItemsSource as it was,
        /// null after a reset, so the next initCallUserList(false) queries again.
        /// </summary>
        private void OnQuery(int operationId, bool result, JCMediaChannelReason reason, JCMediaChannelQueryInfo queryInfo)
        {
            if (result)
            {
                int clientCount = queryInfo.clientCount;
                List<string> participants = queryInfo.participants;
                if (clientCount == 0)
                {
                    return;
                }
                ObservableCollection<InvitationUser> updateList = new ObservableCollection<InvitationUser>();
                foreach (string userId in participants)
                {
                    bool called = false;
                    // 已经联系了
                    User participantUser = platformLoginResult.userList.Find(delegate (User u) { return u.userAcount == userId; });
                    foreach (MemberItem memberItem in invitationUsers)
                    {
                        if (string.Equals(memberItem.UserId, userId))
                        {
                            called = true;
                            break;
                        }
                    }
                    if (participantUser != null)
                    {
                        // The status text doubles as state: btnInvitation_Click only sends an
                        // invitation while the status equals "邀请".
                        string status = called ? "呼叫中" : "邀请";
                        bool enable = !called;
                        // The display name falls back to userLoginName when realname is null.
                        InvitationUser item = new InvitationUser(participantUser.userAcount, (participantUser.realname == null ? participantUser.userLoginName : participantUser.realname), status, enable);
                        updateList.Add(item);
                    }
                }
                lbxCallUsers.ItemsSource = updateList;
            }
        }

        /// <summary>
        /// Lists the directory users who are currently channel participants. It walks
        /// platformLoginResult.userList rather than the channel, keeps a user only if
        /// getParticipant returns a participant, and inserts the presentor at index 0. Example:
        /// userList [a, b, c], participants b and c, presentorId c gives [c, b]; a null userList
        /// gives an empty list.
        /// </summary>
        private void initMeettingUserList()
        {
            Console.WriteLine("FullScreenWindow initMeettingUserList");
            ObservableCollection<MeettingUser> meettingUsers = new ObservableCollection<MeettingUser>();
            int i = 0;
            int N = platformLoginResult.userList == null ? 0 : platformLoginResult.userList.Count;
            while (i < N)
            {
                User user = platformLoginResult.userList[i];
                // The third argument flags whether this user is the presentor.
                MeettingUser item = new MeettingUser(user.userAcount, user.realname == null ? user.userLoginName : user.realname, string.Equals(user.userAcount, presentorId));
                JCMediaChannelParticipant participant = JCManager.Shared().MediaChannel.getParticipant(user.userAcount);
                if (participant != null && string.Equals(participant.userId, presentorId))
                {
                    meettingUsers.Insert(0, item);
                }
                else if (participant != null)
                {
                    meettingUsers.Add(item);
                }
                i++;
            }
            lbxMeettingUsers.ItemsSource = meettingUsers;
        }

        /// <summary>
        /// Marks the local participant with the PC custom state before joining so that other
        /// clients' HandlePlatformIcon show the PC icon, then joins groupId with heartbeat settings
        /// of 10 and 30, high maximum resolution and smooth mode.
        /// </summary>
        private void JoinRoom()
        {
            Console.WriteLine("FullScreenWindow JoinRoom");
            JCManager.Shared().MediaChannel.setCustomState(JCMediaChannelCustomState.PC, JCManager.Shared().MediaChannel.selfParticipant);
            JCMediaChannel.JoinParam joinParam = new JCMediaChannel.JoinParam();
            joinParam.heartbeatTime = 10;
            joinParam.heartbeatTimeout = 30;
            joinParam.maxResolution = JCMediaChannelMaxResolution.HIGH_RESOLUTION;
            joinParam.smooth = true;
            JCManager.Shared().MediaChannel.join(groupId, joinParam);
        }

        /// <summary>
        /// Handles the join result for this window's channel only, since the shared manager may
        /// report other channels. On success the order matters: the camera check sets video upload,
        /// AutoChangeViewMode sets mode before tiles are drawn, and the timer and recorder start
        /// from the moment of joining. A failed join shows a dialog and leaves the window open.
        /// </summary>
        private void OnJoin(bool result, JCMediaChannelReason reason, string channelId)
        {
            Console.WriteLine("FullScreenWindow OnJoin");
            if (result && groupId == channelId)
            {
                checkCamera();
                AutoChangeViewMode();
                initTimer();
                StartRecorder();
            }
            else if (!result && groupId == channelId)
            {
                DialogWindow.Show(this, "加入协作失败", "关闭");
            }
        }

        /// <summary>
        /// A KICKED or EXPIRED logout shows a dialog whose button logs out, unsubscribes this
        /// window and shuts the application down; any other reason is shown by its enum name.
        /// </summary>
        public void OnLogout(JCClientReason reason)
        {
            if (reason == JCClientReason.KICKED || reason == JCClientReason.EXPIRED)
            {
                DialogWindow.Show(this, "警告: 您的帐号在其他地方登录，程序即将关闭", "关闭程序", delegate
                {
                    JCManager.Shared().client.logout();
                    this.InitializeDelegate(false);
                    Application.Current.Shutdown();
                });
                return;
            }
            DialogWindow.Show(this, reason.ToString(), "关闭");
        }

        /// <summary>
        /// Hides and clears every tile and then redraws. The clear step is needed because
        /// InitPreview only touches the tiles it fills, so without it the tile of a participant who
        /// left or an invitee who was removed would stay visible.
        /// </summary>
        private void RefreshPreview()
        {
            cleanUpPreview();
            InitPreview();
        }

        /// <summary>
        /// Removes every invitationUsers entry whose UserId equals userId. The index advances only
        /// when nothing was removed, because removal shifts the later items down, and N is
        /// recomputed after each removal. Example: [a, b, b, c] with userId b checks a (i becomes
        /// 1), removes b (list [a, b, c]), removes b again (list [a, c]), then checks c and stops
        /// at i = 2.
        /// </summary>
        private void RefreshCallingPreview(string userId)
        {
            for (int i = 0, N = invitationUsers != null ? invitationUsers.Count : 0; i < N;)
            {
                MemberItem item = invitationUsers[i];
                if (string.Equals(item.UserId, userId))
                {
                    invitationUsers.Remove(item);
                    N = invitationUsers != null ? invitationUsers.Count : 0;
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Reacts to leaving the channel by reason. REMOTE_BROKEN offers reconnect, which
        /// resubscribes and rejoins, or exit; KICKED closes at once; CLOSE_BY_SERV tells a
        /// non-owner, leaves and closes; SUCCESS does nothing; any other reason is shown over the
        /// MainWindow held in Tag, so Tag must hold a MainWindow or be null for the cast to
        /// succeed.
        /// </summary>
        private void OnLeave(JCMediaChannelReason reason, string channelId)
        {
            Console.WriteLine("FullScreenWindow OnLeave");
            switch (reason)
            {
                case JCMediaChannelReason.REMOTE_BROKEN:
                    DialogWindow.Show(this, "警告: 您已离线，请检查网络后重新开启程序", "重新连接", "退出", delegate
                    {
                        // Removing before adding keeps the handlers single even if the earlier
                        // subscription is still in place.
                        InitializeDelegate(false);
                        InitializeDelegate(true);
                        JoinRoom();
                    }, delegate
                    {
                        // The user whose id equals groupId calls stop on the channel, every other
                        // user calls leave; both then close the window, which runs OnClosing
                        // cleanup.
                        if (JCManager.Shared().client.isSelf(groupId))
                        {
                            JCManager.Shared().MediaChannel.stop();
                            Close();
                        }
                        else
                        {
                            JCManager.Shared().MediaChannel.leave();
                            Close();
                        }
                    });
                    break;
                case JCMediaChannelReason.KICKED:
                    Close();
                    break;
                case JCMediaChannelReason.CLOSE_BY_SERV:
                    if (!JCManager.Shared().client.isSelf(groupId))
                    {
                        DialogWindow.Show(this, "协作已解散", "确认");
                    }
                    JCManager.Shared().MediaChannel.leave();
                    Close();
                    break;
                case JCMediaChannelReason.SUCCESS:
                    break;

                default:
                    DialogWindow.Show((MainWindow)Tag, "调试：" + reason.ToString(), "确认", delegate
                    {
                    });
                    break;
            }
        }

        private void OnParticipantUpdate(JCMediaChannelParticipant participant, JCMediaChannelParticipant.ChangeParam changeParam)
        {
            Console.WriteLine("FullScreenWindow OnParticipantUpdate");
            // Only the local participant's flags drive the toggles; setting IsChecked raises the
            // toggle handlers, which then push the same audio and video state back to the channel.
            if (JCManager.Shared().client.isSelf(participant.userId))
            {
                cbOpenVideo.IsChecked = participant.video;
                cbOpenVolume.IsChecked = participant.audio;
            }
            // Redraws without clearing first, so the current tile assignments are reused with
            // fresh state.
            InitPreview();
        }

        /// <summary>
        /// Keeps the screen share toggle checked only while the local user is the sharer, and
        /// redraws fully because the sharer's tile switches between live video and shared screen.
        /// </summary>
        private void OnMediaChannelPropertyChange(JCMediaChannel.PropChangeParam propChangeParam)
        {
            Console.WriteLine("FullScreenWindow OnMediaChannelPropertyChange");
            string userId = JCManager.Shared().MediaChannel.screenUserId;
            bool selfState = JCManager.Shared().client.isSelf(userId);
            btnScreenShare.IsChecked = selfState;
            RefreshPreview();
        }

        /// <summary>
        /// Adds or removes, as one set, the eleven JCManager handlers and the ActualWidth listeners
        /// on the enlarged view and all 16 tile labels. Removing a handler that is not subscribed
        /// does nothing, which is why callers run InitializeDelegate(false) before
        /// InitializeDelegate(true) to avoid double subscriptions.
        /// </summary>
        private void InitializeDelegate(bool init)
        {
            Console.WriteLine("FullScreenWindow InitializeDelegate");
            if (init)
            {
                JCManager.Shared().dgOnJoin += dgOnJoin;
                JCManager.Shared().dgOnLogout += dgOnLogout;
                JCManager.Shared().dgOnLeave += dgOnLeave;
                JCManager.Shared().dgOnParticipantJoin += dgOnParticipantJoin;
                JCManager.Shared().dgOnParticipantLeft += dgOnParticipantLeft;
                JCManager.Shared().dgOnOnlineMessageReceive += dgOnOnlineMessageReceive;
                JCManager.Shared().dgOnMessageReceive += dgOnMessageReceive;
                JCManager.Shared().dgOnParticipantUpdate += dgOnParticipantUpdate;
                JCManager.Shared().dgOnParticipantVolumeChange += dgOnParticipantVolumeChange;
                JCManager.Shared().dgOnMediaChannelPropertyChange += dgOnMediaChannelPropertyChange;
                JCManager.Shared().dgOnQuery += dgOnQuery;
                // Width changes on the full-screen label and on every tile re-run InitPreview, so
                // tile heights follow window resizes and tiles that are shown later get a height.
                dpd.AddValueChanged(fullScreenVideoView, OnViewActualWidthChanged);
                foreach (Label videoView in videoViews)
                {
                    dpd.AddValueChanged(videoView, OnViewActualWidthChanged);
                }
            }
            else
            {
                JCManager.Shared().dgOnJoin -= dgOnJoin;
                JCManager.Shared().dgOnLogout -= dgOnLogout;
                JCManager.Shared().dgOnLeave -= dgOnLeave;
                JCManager.Shared().dgOnParticipantJoin -= dgOnParticipantJoin;
                JCManager.Shared().dgOnParticipantLeft -= dgOnParticipantLeft;
                JCManager.Shared().dgOnOnlineMessageReceive -= dgOnOnlineMessageReceive;
                JCManager.Shared().dgOnMessageReceive -= dgOnMessageReceive;
                JCManager.Shared().dgOnParticipantUpdate -= dgOnParticipantUpdate;
                JCManager.Shared().dgOnParticipantVolumeChange -= dgOnParticipantVolumeChange;
                JCManager.Shared().dgOnMediaChannelPropertyChange -= dgOnMediaChannelPropertyChange;
                JCManager.Shared().dgOnQuery -= dgOnQuery;
                dpd.RemoveValueChanged(fullScreenVideoView, OnViewActualWidthChanged);
                foreach (Label videoView in videoViews)
                {
                    dpd.RemoveValueChanged(videoView, OnViewActualWidthChanged);
                }
            }
        }

        /// <summary>
        /// Collapses the enlarged view and all tiles and clears each tile's DataContext, text,
        /// background and platform icon. It leaves fullScreenVideoView.DataContext and
        /// frozenImageUrl alone, so an enlarged view or freeze survives a refresh. The null guards
        /// let it run while the arrays are not yet set.
        /// </summary>
        private void cleanUpPreview()
        {
            Console.WriteLine("FullScreenWindow cleanUpPreview");
            fullScreenGridView.Visibility = Visibility.Collapsed;
            fullScreenVideoView.Background = null;
            for (int i = 0, N = gridViews != null ? gridViews.Length : 0; i < N; i++)
            {
                gridViews[i].Visibility = Visibility.Collapsed;
            }
            for (int i = 0, N = videoViews != null ? videoViews.Length : 0; i < N; i++)
            {
                Label videoView = videoViews[i];
                // Clearing DataContext matters beyond drawing: OnParticipantVolumeChange, the tile
                // buttons and imgFrozon_MouseDown all find a tile's participant through it.
                videoView.DataContext = null;
                videoView.Content = "";
                videoView.Background = null;
            }
            for (int i = 0, N = imgPlatforms != null ? imgPlatforms.Length : 0; i < N; i++)
            {
                imgPlatforms[i].Source = null;
            }
        }

        /// <summary>
        /// Sends local video only when a camera device exists, so a machine without a camera joins
        /// with video upload off.
        /// </summary>
        private void checkCamera()
        {
            Console.WriteLine("FullScreenWindow checkCamera");
            JCMediaDeviceCamera camera = JCManager.Shared().mediaDevice.camera;
            if (camera == null)
            {
                JCManager.Shared().MediaChannel.enableUploadVideoStream(false);
            }
            else
            {
                JCManager.Shared().MediaChannel.enableUploadVideoStream(true);
            }
        }

        /// <summary>
        /// Any width change on a watched label redraws, so 16:9 tile heights follow window resizes
        /// and a tile that just became visible gets its height once it has a width.
        /// </summary>
        private void OnViewActualWidthChanged(object sender, EventArgs e)
        {
            Console.WriteLine("FullScreenWindow OnViewActualWidthChanged");
            InitPreview();
        }

        /// <summary>
        /// Shows the device icon and the name for one tile. DELIVERY_HELMET, APP and PC each have
        /// their own icon, and DEFAULT or any other state gets the web icon; the local user is
        /// labelled "我" and everyone else by the given display name.
        /// </summary>
        private void HandlePlatformIcon(Label lblUserAccount, Image imgPlatform, JCMediaChannelCustomState customState, string userId, string displayName)
        {
            Console.WriteLine("FullScreenWindow HandlePlatformIcon");
            // 处理平台ICON
            string uri;
            switch (customState)
            {
                case JCMediaChannelCustomState.DELIVERY_HELMET:
                    uri = "/images/头盔端图标@2x-1.png";
                    break;
                case JCMediaChannelCustomState.APP:
                    uri = "/images/app端图标@2x-1.png";
                    break;
                case JCMediaChannelCustomState.PC:
                    uri = "/images/PC端图标@2x-1.png";
                    break;
                default:
                    uri = "/images/web端图标@2x-1.png";
                    break;
            }
            BitmapImage source = new BitmapImage(new Uri(uri, UriKind.Relative));
            bool isSelf = JCManager.Shared().client.isSelf(userId);
            lblUserAccount.Content = $"{(isSelf ? "我" : displayName)}";
            imgPlatform.Source = source;
        }

        /// <summary>
        /// Maps the six network levels from OFFLINE to EXCELLENT onto wifi icons 0 to 5, with any
        /// other value shown as 0. The tooltip shows the enum name, and the icon is made visible on
        /// every call.
        /// </summary>
        private void HandleNetStatus(Image imgNetworkStatus, JCMediaChannelNetworkStatus networkStatus)
        {
            Console.WriteLine("FullScreenWindow HandleNetStatus");
            string uri;
            switch (networkStatus)
            {
                case JCMediaChannelNetworkStatus.OFFLINE:
                    uri = "/images/module_status_bar_wifi_0.png";
                    break;
                case JCMediaChannelNetworkStatus.VERY_BAD:
                    uri = "/images/module_status_bar_wifi_1.png";
                    break;
                case JCMediaChannelNetworkStatus.BAD:
                    uri = "/images/module_status_bar_wifi_2.png";
                    break;
                case JCMediaChannelNetworkStatus.AVERAGE:
                    uri = "/images/module_status_bar_wifi_3.png";
                    break;
                case JCMediaChannelNetworkStatus.GOOD:
                    uri = "/images/module_status_bar_wifi_4.png";
                    break;
                case JCMediaChannelNetworkStatus.EXCELLENT:
                    uri = "/images/module_status_bar_wifi_5.png";
                    break;
                default:
                    uri = "/images/module_status_bar_wifi_0.png";
                    break;
            }
            BitmapImage source = new BitmapImage(new Uri(uri, UriKind.Relative));
            imgNetworkStatus.Source = source;
            imgNetworkStatus.ToolTip = $"网络强度：{networkStatus}";
            imgNetworkStatus.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// When a freeze-frame is active, paints the snapshot URL into the given view, shows the
        /// grid and opens the doodle window over it, owned by this window so it stays above it.
        /// Returns true when it took over the view, which makes InitPreview skip the live-video
        /// handlers.
        /// </summary>
        private bool HandleFrozen(Label videoView, Grid gridView)
        {
            Console.WriteLine("FullScreenWindow HandleFrozen");
            if (frozenImageUrl != null)
            {
                ImageBrush ib = new ImageBrush() { ImageSource = BitmapFrame.Create(new Uri(frozenImageUrl)), Stretch = Stretch.UniformToFill };
                // Keeps a 16:9 tile; a 640-unit wide label gets 640 / 16 * 9 = 360 units of
                // height, and ActualWidth is a double so nothing is truncated.
                videoView.Height = videoView.ActualWidth / 16 * 9;
                videoView.Background = ib;
                videoView.Content = "";
                gridView.Visibility = Visibility.Visible;

                // Runs on every redraw during a freeze, so the doodle window is shown again each
                // time InitPreview draws the enlarged view.
                DoodlePlugin.Entrance.Show(JCManager.Shared().client.userId, OnFrozenOffCallback);
                DoodlePlugin.Entrance.GetDoodleWindow().Owner = this;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Paints a black placeholder with text when the participant's video flag is off; returns
        /// true so no video is started for that tile.
        /// </summary>
        private bool HandleVideoNotOpen(Label videoView, Grid gridView, JCMediaChannelParticipant participant)
        {
            Console.WriteLine("FullScreenWindow HandleVideoNotOpen");
            if (!participant.video)
            {
                videoView.Height = videoView.ActualWidth / 16 * 9;
                videoView.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                videoView.Content = "关闭画面";
                gridView.Visibility = Visibility.Visible;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies only to the local participant on a machine with no camera device; remote
        /// participants without video are handled by HandleVideoNotOpen.
        /// </summary>
        private bool HandleHasNoCamera(Label videoView, Grid gridView, JCMediaChannelParticipant participant)
        {
            Console.WriteLine("FullScreenWindow HandleHasNoCamera");
            bool isSelf = JCManager.Shared().client.isSelf(participant.userId);
            if (JCManager.Shared().mediaDevice.camera == null && isSelf)
            {
                videoView.Height = videoView.ActualWidth / 16 * 9;
                videoView.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                videoView.Content = "未发现摄像头";
                gridView.Visibility = Visibility.Visible;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the tile of the current screen sharer. A remote sharer's screen stream is
        /// started and painted into the tile with the sharer's id in the label; when the local user
        /// is sharing, only a black placeholder is drawn. Returns false for every other participant
        /// so the remaining handlers run.
        /// </summary>
        private bool HandleScreenShare(Label videoView, Grid gridView, JCMediaChannelParticipant participant)
        {
            Console.WriteLine("FullScreenWindow HandleScreenShare");
            string screenUserId = JCManager.Shared().MediaChannel.screenUserId;
            if (string.Equals(participant.userId, screenUserId) && !JCManager.Shared().client.isSelf(participant.userId))
            {
                videoView.Content = $"屏幕共享（{screenUserId}）";
                // A screen share canvas is started on every redraw that reaches this tile.
                JCMediaDeviceVideoCanvas canvas = JCManager.Shared().MediaChannel.startScreenShareVideo(
                            JCMediaDeviceRenderMode.HIDDEN,
                            JCMediaChannelPictureSize.SMALL);
                ImageBrush ib = new ImageBrush() { ImageSource = canvas.videoView, Stretch = Stretch.UniformToFill };
                videoView.Height = videoView.ActualWidth / 16 * 9;
                videoView.Background = ib;
                gridView.Visibility = Visibility.Visible;
                return true;
            }
            if (string.Equals(participant.userId, screenUserId) && JCManager.Shared().client.isSelf(participant.userId))
            {
                videoView.Content = "屏幕共享";
                videoView.Height = videoView.ActualWidth / 16 * 9;
                videoView.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                gridView.Visibility = Visibility.Visible;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells the doodle plugin where the given grid is on screen. PointToScreen returns
        /// physical pixels, so the point is divided by the ratio of physical to logical primary
        /// screen width; at 150% scaling 2880 / 1920 gives 1.5, and a point at (300, 150) becomes
        /// (200, 100). The size is passed in logical units, and PointToScreen needs the window to
        /// be shown.
        /// </summary>
        private void HandleDoodleLocation(Grid gridView)
        {
            Console.WriteLine("FullScreenWindow HandleDoodleLocation");
            double systemParameterWidth = SystemParameters.PrimaryScreenWidth;
            double screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double ratio = screenWidth / systemParameterWidth;
            Point point = gridView.PointToScreen(new Point(0, 0));
            Point tempPoint = new Point((int)(point.X / ratio), (int)(point.Y / ratio));
            DoodlePlugin.Entrance.UpdateRect(new Rect(tempPoint, new Size(gridView.ActualWidth, gridView.ActualHeight)));
            DoodlePlugin.Entrance.UpdateToolTopLeftPoint(tempPoint);
        }

        /// <summary>
        /// Starts the participant's video, records the canvas in the field that belongs to this
        /// view's name for later snapshots, mirrors the local user's own image horizontally, and
        /// paints the stream into the tile at 16:9.
        /// </summary>
        private void HandlePreview(Label videoView, Grid gridView, JCMediaChannelParticipant participant)
        {
            Console.WriteLine("FullScreenWindow HandlePreview");
            JCMediaDeviceVideoCanvas canvas = participant.startVideo(JCMediaDeviceRenderMode.HIDDEN, JCMediaChannelPictureSize.SMALL);
            // The XAML name is the only link between a tile and its canvas field; a view with
            // another name gets a video but no stored canvas.
            switch (videoView.Name)
            {
                case "videoView1":
                    canvas1 = canvas;
                    break;
                case "videoView2":
                    canvas2 = canvas;
                    break;
                case "videoView3":
                    canvas3 = canvas;
                    break;
                case "videoView4":
                    canvas4 = canvas;
                    break;
                case "videoView5":
                    canvas5 = canvas;
                    break;
                case "videoView6":
                    canvas6 = canvas;
                    break;
                case "videoView7":
                    canvas7 = canvas;
                    break;
                case "videoView8":
                    canvas8 = canvas;
                    break;
                case "videoView9":
                    canvas9 = canvas;
                    break;
                case "videoView10":
                    canvas10 = canvas;
                    break;
                case "videoView11":
                    canvas11 = canvas;
                    break;
                case "videoView12":
                    canvas12 = canvas;
                    break;
                case "videoView13":
                    canvas13 = canvas;
                    break;
                case "videoView14":
                    canvas14 = canvas;
                    break;
                case "videoView15":
                    canvas15 = canvas;
                    break;
                case "videoView16":
                    canvas16 = canvas;
                    break;
                case "fullScreenVideoView":
                    fullScreenCanvas = canvas;
                    break;
            }
            bool isSelf = JCManager.Shared().client.isSelf(participant.userId);
            ImageBrush ib = new ImageBrush() { ImageSource = canvas.videoView, Stretch = Stretch.UniformToFill };
            if (isSelf)
            {
                canvas.videoMirror(JCMediaDeviceMirrorType.HORIZONTAL);
            }
            videoView.Height = videoView.ActualWidth / 16 * 9;
            videoView.Background = ib;
            videoView.Content = "";
            gridView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Draws the black "正在呼叫" placeholder for an invitee who has not joined yet.
        /// </summary>
        private void HandleCallingItemPreview(Label videoView, Grid gridView)
        {
            Console.WriteLine("FullScreenWindow HandleCallingItemPreview");
            videoView.Height = videoView.ActualWidth / 16 * 9;
            videoView.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            videoView.Content = "正在呼叫";
            gridView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Redraws the video area. With a participant in fullScreenVideoView.DataContext only the
        /// enlarged view is drawn, trying freeze, screen share, video off, no camera and live video
        /// in that order, with the first match winning. Otherwise the participants sorted by userId
        /// take the first min(count, mode) tiles and the invitees fill the tiles after them up to
        /// tile 16.
        /// </summary>
        private void InitPreview()
        {
            Console.WriteLine("FullScreenWindow InitPreview");
            if (fullScreenVideoView.DataContext is JCMediaChannelParticipant fullScreenItem)
            {
                HandlePlatformIcon(lblFullScreenUserAccount, imgFullScreenPlatform, fullScreenItem.customState, fullScreenItem.userId, fullScreenItem.displayName);
                HandleNetStatus(imgFullScreenNetworkStatus, fullScreenItem.networkStatus);
                bool frozen = HandleFrozen(fullScreenVideoView, fullScreenGridView);
                // The plugin's rectangle is updated in enlarged mode whether or not a freeze is
                // active, so a later freeze opens the doodle over the current position.
                HandleDoodleLocation(fullScreenGridView);
                if (frozen)
                {
                    return;
                }
                if (HandleScreenShare(fullScreenVideoView, fullScreenGridView, fullScreenItem))
                {
                    return;
                }
                if (HandleVideoNotOpen(fullScreenVideoView, fullScreenGridView, fullScreenItem))
                {
                    return;
                }
                if (HandleHasNoCamera(fullScreenVideoView, fullScreenGridView, fullScreenItem))
                {
                    return;
                }
                HandlePreview(fullScreenVideoView, fullScreenGridView, fullScreenItem);
            }
            else
            {
                List<JCMediaChannelParticipant> participants = JCManager.Shared().MediaChannel.getParticipants();
                // Sorting gives a stable order; getParticipants must return a list, since a null
                // result would throw here.
                participants.Sort(new ParticipantComparer());
                // Example: with mode 6, 3 participants and 2 invitees, N is 3, so participants use
                // tiles 1 to 3 and invitees tiles 4 and 5.
                int N = Math.Min(participants.Count, mode);
                // Here gridView is the container grid; inside the loop a local of the same name
                // refers to each tile.
                HandleDoodleLocation(gridView);
                for (int i = 0; i < N; i++)
                {
                    JCMediaChannelParticipant item = participants[i];
                    Grid gridView = gridViews[i];
                    Label videoView = videoViews[i];
                    Label lblUserAccount = labels[i];
                    Image imgPlatform = imgPlatforms[i];
                    Image imgNetworkStatus = imgNetworkStatuses[i];
                    // The participant stored here is what the volume handler, the freeze button
                    // and the enlarge buttons later read from this tile.
                    videoView.DataContext = item;
                    HandlePlatformIcon(lblUserAccount, imgPlatform, item.customState, item.userId, item.displayName);
                    HandleNetStatus(imgNetworkStatus, item.networkStatus);
                    if (HandleScreenShare(videoView, gridView, item))
                    {
                        continue;
                    }
                    if (HandleVideoNotOpen(videoView, gridView, item))
                    {
                        continue;
                    }
                    if (HandleHasNoCamera(videoView, gridView, item))
                    {
                        continue;
                    }
                    HandlePreview(videoView, gridView, item);
                }
                // Invitees are limited only by the 16 tiles, not by mode; their entry order
                // decides their tile, and their network icon is fixed at EXCELLENT.
                for (int i = 0, N2 = invitationUsers == null ? 0 : invitationUsers.Count; i < N2; i++)
                {
                    if (N + i >= gridViews.Length)
                    {
                        break;
                    }
                    MemberItem item = invitationUsers[i];
                    Grid gridView = gridViews[N + i];
                    Label videoView = videoViews[N + i];
                    Label lblUserAccount = labels[N + i];
                    Image imgPlatform = imgPlatforms[N + i];
                    Image imgNetworkStatus = imgNetworkStatuses[N + i];
                    HandlePlatformIcon(lblUserAccount, imgPlatform, item.CustomState, item.UserId, item.UserName);
                    HandleNetStatus(imgNetworkStatus, JCMediaChannelNetworkStatus.EXCELLENT);
                    HandleCallingItemPreview(videoView, gridView);
                }
            }
        }

        private void AutoSignPrecentor()
        {
        }

        /// <summary>
        /// Picks the layout from participants plus invitees: 0 or 1 gives 1, 2 gives 2, 3 to 4
        /// gives 4, 5 to 6 gives 6, 7 to 9 gives 9, and 10 or more gives 16. Example: 4
        /// participants and 1 invitee total 5, giving the 6-tile layout.
        /// </summary>
        private void AutoChangeViewMode()
        {
            Console.WriteLine("FullScreenWindow AutoChangeViewMode");
            List<JCMediaChannelParticipant> participants = JCManager.Shared().MediaChannel.getParticipants();
            int participantsCount = participants == null ? 0 : participants.Count;
            int invitationCount = invitationUsers == null ? 0 : invitationUsers.Count;
            switch (participantsCount + invitationCount)
            {
                case 0:
                case 1:
                    ChangeViewMode(1);
                    break;
                case 2:
                    ChangeViewMode(2);
                    break;
                case 3:
                case 4:
                    ChangeViewMode(4);
                    break;
                case 5:
                case 6:
                    ChangeViewMode(6);
                    break;
                case 7:
                case 8:
                case 9:
                    ChangeViewMode(9);
                    break;
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    ChangeViewMode(16);
                    break;
                default:
                    ChangeViewMode(16);
                    break;
            }
        }

        /// <summary>
        /// Applies the layout chosen from the view mode popup. ChangeViewMode stores its argument
        /// in mode, so after each case the field equals the layout just applied. If an enlarged
        /// view is open it is closed first and the grid is redrawn with the chosen layout.
        /// </summary>
        private void btnViewMode_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnViewMode_Click");
            // The sender is cast to RadioButton, so this handler can only be attached to radio
            // buttons.
            switch (((RadioButton)sender).Name)
            {
                case "btnViewMode1":
                    mode = 1;
                    ChangeViewMode(1);
                    break;
                case "btnViewMode2":
                    mode = 2;
                    ChangeViewMode(2);
                    break;
                case "btnViewMode4":
                    mode = 4;
                    ChangeViewMode(4);
                    break;
                case "btnViewMode6":
                    mode = 4;
                    ChangeViewMode(6);
                    break;
                case "btnViewMode9":
                    mode = 9;
                    ChangeViewMode(9);
                    break;
                case "btnViewMode16":
                    mode = 16;
                    ChangeViewMode(16);
                    break;
            }
            if (fullScreenVideoView.DataContext is JCMediaChannelParticipant)
            {
                fullScreenVideoView.DataContext = null;
                RefreshPreview();
                ChangeViewMode(mode);
            }
        }

        /// <summary>
        /// Rebuilds the container grid's rows and columns for 1, 2, 4, 6, 9 or 16 tiles, places the
        /// tiles and checks the matching radio button. Tiles placed beyond the defined rows or
        /// columns are drawn in the last row or column by WPF, and they are collapsed unless
        /// InitPreview shows them. Tiles 10 to 16 are positioned only by the 16 layout; any other
        /// value changes no layout but is still stored in mode.
        /// </summary>
        private void ChangeViewMode(int mode)
        {
            Console.WriteLine("FullScreenWindow ChangeViewMode");
            this.mode = mode;
            switch (mode)
            {
                default:
                    break;
                case 1:
                    gridView.RowDefinitions.Clear();
                    gridView.ColumnDefinitions.Clear();
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetRow(gridView1, 0);
                    Grid.SetRow(gridView2, 1);
                    Grid.SetRow(gridView3, 1);
                    Grid.SetRow(gridView4, 1);
                    Grid.SetRow(gridView5, 1);
                    Grid.SetRow(gridView6, 1);
                    Grid.SetRow(gridView7, 1);
                    Grid.SetRow(gridView8, 1);
                    Grid.SetRow(gridView9, 1);
                    Grid.SetColumn(gridView1, 0);
                    Grid.SetColumn(gridView2, 1);
                    Grid.SetColumn(gridView3, 1);
                    Grid.SetColumn(gridView4, 1);
                    Grid.SetColumn(gridView5, 1);
                    Grid.SetColumn(gridView6, 1);
                    Grid.SetColumn(gridView7, 1);
                    Grid.SetColumn(gridView8, 1);
                    Grid.SetColumn(gridView9, 1);
                    btnViewMode1.IsChecked = true;
                    break;
                case 2:
                    gridView.RowDefinitions.Clear();
                    gridView.ColumnDefinitions.Clear();
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetRow(gridView1, 0);
                    Grid.SetRow(gridView2, 0);
                    Grid.SetRow(gridView3, 1);
                    Grid.SetRow(gridView4, 1);
                    Grid.SetRow(gridView5, 1);
                    Grid.SetRow(gridView6, 1);
                    Grid.SetRow(gridView7, 1);
                    Grid.SetRow(gridView8, 1);
                    Grid.SetRow(gridView9, 1);
                    Grid.SetColumn(gridView1, 0);
                    Grid.SetColumn(gridView2, 1);
                    Grid.SetColumn(gridView3, 2);
                    Grid.SetColumn(gridView4, 2);
                    Grid.SetColumn(gridView5, 2);
                    Grid.SetColumn(gridView6, 2);
                    Grid.SetColumn(gridView7, 2);
                    Grid.SetColumn(gridView8, 2);
                    Grid.SetColumn(gridView9, 2);
                    btnViewMode2.IsChecked = true;
                    break;
                case 4:
                    gridView.RowDefinitions.Clear();
                    gridView.ColumnDefinitions.Clear();
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetRow(gridView1, 0);
                    Grid.SetRow(gridView2, 0);
                    Grid.SetRow(gridView3, 1);
                    Grid.SetRow(gridView4, 1);
                    Grid.SetRow(gridView5, 2);
                    Grid.SetRow(gridView6, 2);
                    Grid.SetRow(gridView7, 2);
                    Grid.SetRow(gridView8, 2);
                    Grid.SetRow(gridView9, 2);
                    Grid.SetColumn(gridView1, 0);
                    Grid.SetColumn(gridView2, 1);
                    Grid.SetColumn(gridView3, 0);
                    Grid.SetColumn(gridView4, 1);
                    Grid.SetColumn(gridView5, 2);
                    Grid.SetColumn(gridView6, 2);
                    Grid.SetColumn(gridView7, 2);
                    Grid.SetColumn(gridView8, 2);
                    Grid.SetColumn(gridView9, 2);
                    btnViewMode4.IsChecked = true;
                    break;
                case 6:
                    gridView.RowDefinitions.Clear();
                    gridView.ColumnDefinitions.Clear();
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetRow(gridView1, 0);
                    Grid.SetRow(gridView2, 0);
                    Grid.SetRow(gridView3, 0);
                    Grid.SetRow(gridView4, 1);
                    Grid.SetRow(gridView5, 1);
                    Grid.SetRow(gridView6, 1);
                    Grid.SetRow(gridView7, 2);
                    Grid.SetRow(gridView8, 2);
                    Grid.SetRow(gridView9, 2);
                    Grid.SetColumn(gridView1, 0);
                    Grid.SetColumn(gridView2, 1);
                    Grid.SetColumn(gridView3, 2);
                    Grid.SetColumn(gridView4, 0);
                    Grid.SetColumn(gridView5, 1);
                    Grid.SetColumn(gridView6, 2);
                    Grid.SetColumn(gridView7, 0);
                    Grid.SetColumn(gridView8, 1);
                    Grid.SetColumn(gridView9, 2);
                    btnViewMode6.IsChecked = true;
                    break;
                case 9:
                    gridView.RowDefinitions.Clear();
                    gridView.ColumnDefinitions.Clear();
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetRow(gridView1, 0);
                    Grid.SetRow(gridView2, 0);
                    Grid.SetRow(gridView3, 0);
                    Grid.SetRow(gridView4, 1);
                    Grid.SetRow(gridView5, 1);
                    Grid.SetRow(gridView6, 1);
                    Grid.SetRow(gridView7, 2);
                    Grid.SetRow(gridView8, 2);
                    Grid.SetRow(gridView9, 2);
                    Grid.SetColumn(gridView1, 0);
                    Grid.SetColumn(gridView2, 1);
                    Grid.SetColumn(gridView3, 2);
                    Grid.SetColumn(gridView4, 0);
                    Grid.SetColumn(gridView5, 1);
                    Grid.SetColumn(gridView6, 2);
                    Grid.SetColumn(gridView7, 0);
                    Grid.SetColumn(gridView8, 1);
                    Grid.SetColumn(gridView9, 2);
                    btnViewMode9.IsChecked = true;
                    break;
                case 16:
                    gridView.RowDefinitions.Clear();
                    gridView.ColumnDefinitions.Clear();
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.RowDefinitions.Add(new RowDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    gridView.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetRow(gridView1, 0);
                    Grid.SetRow(gridView2, 0);
                    Grid.SetRow(gridView3, 0);
                    Grid.SetRow(gridView4, 0);
                    Grid.SetRow(gridView5, 1);
                    Grid.SetRow(gridView6, 1);
                    Grid.SetRow(gridView7, 1);
                    Grid.SetRow(gridView8, 1);
                    Grid.SetRow(gridView9, 2);
                    Grid.SetRow(gridView10, 2);
                    Grid.SetRow(gridView11, 2);
                    Grid.SetRow(gridView12, 2);
                    Grid.SetRow(gridView13, 3);
                    Grid.SetRow(gridView14, 3);
                    Grid.SetRow(gridView15, 3);
                    Grid.SetRow(gridView16, 3);
                    Grid.SetColumn(gridView1, 0);
                    Grid.SetColumn(gridView2, 1);
                    Grid.SetColumn(gridView3, 2);
                    Grid.SetColumn(gridView4, 3);
                    Grid.SetColumn(gridView5, 0);
                    Grid.SetColumn(gridView6, 1);
                    Grid.SetColumn(gridView7, 2);
                    Grid.SetColumn(gridView8, 3);
                    Grid.SetColumn(gridView9, 0);
                    Grid.SetColumn(gridView10, 1);
                    Grid.SetColumn(gridView11, 2);
                    Grid.SetColumn(gridView12, 3);
                    Grid.SetColumn(gridView13, 0);
                    Grid.SetColumn(gridView14, 1);
                    Grid.SetColumn(gridView15, 2);
                    Grid.SetColumn(gridView16, 3);
                    btnViewMode16.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Appends a chat bubble. The sender's display name is read from the raw JSON, so
        /// originalContent must be JSON with a displayName key, or parsing throws. Own messages are
        /// right-aligned in blue with the avatar on the right, others left-aligned in white with
        /// the avatar on the left; TimeMillis holds DateTime.ToFileTime, which counts
        /// 100-nanosecond intervals since 1601.
        /// </summary>
        private void RefreshChatUI(string messageType, string messageUserId, string messageContent, string originalContent)
        {
            Console.WriteLine("FullScreenWindow RefreshChatUI");
            bool isSelf = JCManager.Shared().client.isSelf(messageUserId);
            string displayName = JObject.Parse(originalContent)["displayName"].ToObject<string>();
            ChatItem item = new ChatItem
            {
                IsSelf = isSelf,
                UserId = messageUserId,
                DisplayName = displayName,
                ImageSourceLeft = isSelf ? null : "/images/头像@2x.png",
                ImageSourceRight = isSelf ? "/images/头像@2x.png" : null,
                HorizontalContentAlignment = isSelf ? "Right" : "Left",
                Content = messageContent,
                OriginalContent = originalContent,
                TimeMillis = DateTime.Now.ToFileTime(),
                Background = isSelf ? "#027AFF" : "#FFFFFF",
                Foreground = isSelf ? "#FFFFFF" : "#000000",
                Visibility = "Visible"
            };
            messages.Add(item);
            // Reassigning the same collection keeps the list bound; ScrollIntoView then brings the
            // new item into sight.
            lbxChat.ItemsSource = messages;
            lbxChat.ScrollIntoView(item);
        }

        /// <summary>
        /// Appends a centered system notice in the given colour, with the text wrapped in dashes:
        /// "x 加入房间" becomes "-x 加入房间-". It has no user id, name or avatar, and its Visibility
        /// string is set to "Collapsed".
        /// </summary>
        private void RefreshSystemMessageChatUI(string originalContent, string foreground)
        {
            Console.WriteLine("FullScreenWindow RefreshSystemMessageChatUI");
            ChatItem item = new ChatItem
            {
                IsSelf = false,
                UserId = "",
                DisplayName = "",
                ImageSourceLeft = null,
                ImageSourceRight = null,
                HorizontalContentAlignment = "Center",
                Content = $"-{originalContent}-",
                OriginalContent = originalContent,
                TimeMillis = DateTime.Now.ToFileTime(),
                Background = "Transparent",
                Foreground = foreground,
                Visibility = "Collapsed"
            };
            messages.Add(item);
            lbxChat.ItemsSource = messages;
            lbxChat.ScrollIntoView(item);
        }

        /// <summary>
        /// Updates everything for a new participant in a fixed order: the joiner is removed from
        /// the pending invitees first so AutoChangeViewMode counts that person once, then the
        /// layout, tiles, invite list and member list are rebuilt, and last a join notice is
        /// posted. A participant missing from the login directory gets a dialog asking to log in
        /// again instead of a notice.
        /// </summary>
        private void OnParticipantJoin(JCMediaChannelParticipant participant)
        {
            Console.WriteLine("FullScreenWindow OnParticipantJoin");
            AutoSignPrecentor();
            RefreshCallingPreview(participant.userId);
            AutoChangeViewMode();
            RefreshPreview();
            initCallUserList(true);
            initMeettingUserList();
            // 展示UI
            User user = platformLoginResult.userList.Find(delegate (User u) { return string.Equals(u.userAcount, participant.userId); });
            if (user != null)
            {
                RefreshSystemMessageChatUI($"{(user.realname == null ? user.userLoginName : user.realname)} 加入房间", "#027AFF");
            }
            else
            {
                DialogWindow.Show(this, "用户信息未同步，请重新登录", "关闭");
            }
        }

        /// <summary>
        /// If the leaver was the screen sharer, screen sharing is turned off and the method returns
        /// without redrawing or posting a leave notice. Otherwise it mirrors OnParticipantJoin:
        /// layout, tiles, invite list and member list are rebuilt, then a grey leave notice is
        /// posted, or a dialog if the user is not in the directory.
        /// </summary>
        private void OnParticipantLeft(JCMediaChannelParticipant participant)
        {
            Console.WriteLine("FullScreenWindow OnParticipantLeft");
            string screenUserId = JCManager.Shared().MediaChannel.screenUserId;
            if (!string.IsNullOrEmpty(screenUserId) && string.Equals(participant.userId, screenUserId))
            {
                JCManager.Shared().MediaChannel.enableScreenOrWindowShare(false, null);
                return;
            }
            AutoSignPrecentor();
            AutoChangeViewMode();
            RefreshPreview();
            initCallUserList(true);
            initMeettingUserList();
            // 展示UI
            User user = platformLoginResult.userList.Find(delegate (User u) { return string.Equals(u.userAcount, participant.userId); });
            if (user != null)
            {
                RefreshSystemMessageChatUI($"{(user.realname == null ? user.userLoginName : user.realname)} 离开房间", "#E2E2E2");
            }
            else
            {
                DialogWindow.Show(this, "用户信息未同步，请重新登录", "关闭");
            }
        }

        /// <summary>
        /// Dispatches channel messages by type string. "7777" is chat; "40002" and "60002" open the
        /// doodle window and redraw; "40003" closes it; "60001" answers the sender with
        /// sendAcceptFrozenOnMessage; "60003" shows a refusal dialog; "70001" starts a freeze-frame
        /// from the sender's picture; "70002" ends it; "DATA_TYPE_DOODLE" replays a remote stroke.
        /// Unknown types are ignored.
        /// </summary>
        private void OnMessageReceive(string type, string content, string fromUserId)
        {
            Console.WriteLine($"FullScreenWindow OnMessageReceive: type = {type}, content = {content}, fromUserId = {fromUserId}");
            switch (type)
            {
                case "7777":
                    //chat
                    ChatMessage chatMessage = JsonConvert.DeserializeObject<ChatMessage>(content);
                    // The raw content is passed on as well because RefreshChatUI reads displayName
                    // from it.
                    RefreshChatUI(chatMessage.msgType, chatMessage.userId, chatMessage.msg, content);
                    break;
                case "40002":
                    DoodlePlugin.Entrance.Show(JCManager.Shared().client.userId, OnFrozenOffCallback);
                    DoodlePlugin.Entrance.GetDoodleWindow().Owner = this;
                    RefreshPreview();
                    break;
                case "40003":
                    DoodlePlugin.Entrance.CleanDoodle();
                    // The doodle content is cleaned in every case, but the window is cleared and
                    // destroyed only if one exists.
                    if (DoodlePlugin.Entrance.GetDoodleWindow() != null)
                    {
                        DoodlePlugin.Entrance.ClearDoodle();
                        DoodlePlugin.Entrance.Destroy();
                    }
                    break;
                case "60001":
                    // 同意隐藏
                    JCManager.Shared().sendAcceptFrozenOnMessage(fromUserId);
                    break;
                case "60002":
                    // 拒绝隐藏
                    DoodlePlugin.Entrance.Show(JCManager.Shared().client.userId, OnFrozenOffCallback);
                    DoodlePlugin.Entrance.GetDoodleWindow().Owner = this;
                    RefreshPreview();
                    break;
                case "60003":
                    // 冻屏拒绝
                    DialogWindow.Show(this, "冻屏申请被拒绝", "关闭");
                    break;
                case "70001":
                    // An empty body or the literal "0000" carries no picture and is ignored.
                    if (string.IsNullOrEmpty(content) || content.Equals("0000"))
                    {
                        break;
                    }
                    // The body must be JSON for FrozenMessage; malformed JSON throws here, and a
                    // null result or a picture path that is not an absolute http or https URL is
                    // ignored.
                    FrozenMessage frozenMessage = JsonConvert.DeserializeObject<FrozenMessage>(content);
                    if (frozenMessage == null || !IsWebImageUri(frozenMessage.picturePath))
                    {
                        break;
                    }
                    // If the sender is not a participant this returns null, the enlarged view
                    // stays empty and the redraw draws the grid, while frozenImageUrl stays set
                    // until a tile is enlarged.
                    JCMediaChannelParticipant participant = JCManager.Shared().MediaChannel.getParticipant(fromUserId);
                    fullScreenVideoView.DataContext = participant;
                    frozenImageUrl = frozenMessage.picturePath;
                    RefreshPreview();
                    break;
                case "70002":
                    // Ends the freeze-frame, leaves the enlarged view and closes the doodle
                    // window, then picks the layout again because the enlarged view had forced
                    // layout 1.
                    frozenImageUrl = null;
                    fullScreenVideoView.DataContext = null;
                    DoodlePlugin.Entrance.CleanDoodle();
                    if (DoodlePlugin.Entrance.GetDoodleWindow() != null)
                    {
                        DoodlePlugin.Entrance.ClearDoodle();
                        DoodlePlugin.Entrance.Destroy();
                    }
                    AutoChangeViewMode();
                    RefreshPreview();
                    break;
                case "DATA_TYPE_DOODLE":
                    // 涂鸦消息
                    DoodleAction doodleAction = DoodlePlugin.Entrance.doodleActionFromString(content);
                    // Strings the plugin cannot parse yield null and are dropped.
                    if (doodleAction != null)
                    {
                        DoodlePlugin.Entrance.addAction(doodleAction);
                    }
                    break;
            }
        }

        private static bool IsWebImageUri(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Handles direct messages from other users; messages from the local user are ignored. The
        /// content is JSON with a msgType. "8888" and "20000" answer with a hang-up message;
        /// "10001" and "10002" handle an invitee who did not answer; "50001" and "50002" post
        /// online and offline notices and re-query the invite list. Malformed JSON throws here.
        /// </summary>
        private void OnOnlineMessageReceive(string userId, string content)
        {
            Console.WriteLine($"FullScreenWindow OnOnlineMessageReceive {userId}{content}");
            if (JCManager.Shared().client.isSelf(userId))
            {
                return;
            }
            OnlineMsgBean bean = new JavaScriptSerializer().Deserialize<OnlineMsgBean>(content);
            // A null bean matches no case, so content that deserializes to null is ignored.
            switch (bean?.msgType)
            {
                case "8888":
                case "20000":
                    JCManager.Shared().sendAccountHangupMessage(userId);
                    break;
                case "10001":
                case "10002":
                    User user = platformLoginResult.userList.Find(delegate (User u) { return u.userAcount == userId; });
                    if (user != null)
                    {
                        // "10001" selects the first reason text and "10002" the second.
                        string reasonText = string.Equals(bean.msgType, "10001") ? "拒绝接听" : "超时未接听";
                        RefreshSystemMessageChatUI($"{(user.realname == null ? user.userLoginName : user.realname)} {reasonText}", "#FF0000");
                    }

                    // The re-query clears the invite list; ItemsSource stays null until OnQuery
                    // fills it.
                    this.initCallUserList(true);

                    // The invitee is dropped from the pending list before the layout is chosen, so
                    // their placeholder tile disappears in the redraw.
                    this.RefreshCallingPreview(userId);

                    this.AutoChangeViewMode();

                    this.RefreshPreview();

                    // The cast needs ItemsSource to be null or the
                    // ObservableCollection<InvitationUser> set by OnQuery; a null list gives N = 0
                    // and the loop does nothing.
                    ObservableCollection<InvitationUser> users = (ObservableCollection<InvitationUser>)this.lbxCallUsers.ItemsSource;

                    for (int i = 0, N = users == null ? 0 : users.Count; i < N; i++)
                    {
                        InvitationUser invitationUser = users[i];
                        if (string.Equals(invitationUser.userAcount, userId))
                        {
                            invitationUser.status = "邀请";
                            invitationUser.enable = true;

                            // The entry's fields are changed in place, so the list is refreshed by
                            // hand to redraw its button.
                            this.lbxCallUsers.Items.Refresh();
                            break;
                        }
                    }
                    break;
                case "50001":
                    User onlineUser = platformLoginResult.userList.Find(delegate (User u) { return u.userAcount == userId; });
                    if (onlineUser != null)
                    {
                        RefreshSystemMessageChatUI($"{(onlineUser.realname == null ? onlineUser.userLoginName : onlineUser.realname)} 已上线", "#027AFF");
                    }
                    this.initCallUserList(true);
                    break;
                case "50002":
                    User offlineUser = platformLoginResult.userList.Find(delegate (User u) { return u.userAcount == userId; });
                    if (offlineUser != null)
                    {
                        RefreshSystemMessageChatUI($"{(offlineUser.realname == null ? offlineUser.userLoginName : offlineUser.realname)} 已下线", "#E2E2E2");
                    }
                    this.initCallUserList(true);
                    break;
            }
        }

        private void btnViewMode_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnViewMode_MouseEnter");
            // The popup stays open only while the pointer is over the view mode button.
            popupViewMode.IsOpen = true;
        }

        private void btnViewMode_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnViewMode_MouseLeave");
            popupViewMode.IsOpen = false;
        }

        /// <summary>
        /// Ends or leaves the session. The user whose id equals groupId must confirm, and
        /// confirming stops the channel; everyone else leaves at once. Both close the window, which
        /// runs OnClosing cleanup.
        /// </summary>
        private void btnHangUp_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnHangUp_Click");
            if (JCManager.Shared().client.isSelf(groupId))
            {
                DialogWindow.Show(this, "协作即将解散", "确定", "取消", delegate
                {
                    JCManager.Shared().MediaChannel.stop();
                    Close();
                }, delegate
                {
                });
            }
            else
            {
                JCManager.Shared().MediaChannel.leave();
                Close();
            }
        }

        private void btnSendMessage_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnSendMessage_Click");
            SendMessage();
        }

        /// <summary>
        /// Sends the chat box text as a JSON ChatMessage of type "7777", which other clients'
        /// OnMessageReceive show. An empty box returns without sending; the text is trimmed, and
        /// userId and uuid are both the local user's id. The same JSON is shown locally, so the
        /// bubble gets its displayName the same way remote clients do, and the box is cleared last.
        /// </summary>
        private void SendMessage()
        {
            Console.WriteLine("FullScreenWindow SendMessage");
            if (tbChatMessage.Text.Equals(""))
            {
                return;
            }
            ChatMessage chatMessage = new ChatMessage();
            // customRole, date, direction and state are sent with fixed values on every message.
            chatMessage.customRole = 16384;
            chatMessage.date = "12-02 16:47";
            chatMessage.direction = "Out";
            chatMessage.displayName = JCManager.Shared().MediaChannel.selfParticipant.displayName;
            chatMessage.msg = tbChatMessage.Text.Trim();
            chatMessage.msgType = "text";
            chatMessage.state = 1;
            chatMessage.userId = JCManager.Shared().MediaChannel.selfParticipant.userId;
            chatMessage.uuid = JCManager.Shared().MediaChannel.selfParticipant.userId;
            string str = JsonConvert.SerializeObject(chatMessage);
            JCManager.Shared().MediaChannel.sendMessage("7777", str, null);
            RefreshChatUI(chatMessage.msgType, chatMessage.userId, chatMessage.msg, str);
            tbChatMessage.Text = "";
        }

        /// <summary>
        /// Sets the volume icon of the first tile whose participant has the changed participant's
        /// userId, choosing voice0 to voice4 by volume level with voice0 for any other value; the
        /// loop stops after that tile. When an enlarged view is open, its icon is set from the
        /// enlarged participant's current volume, whichever participant changed.
        /// </summary>
        public void OnParticipantVolumeChange(JCMediaChannelParticipant participant)
        {
            for (int i = 0; i < videoViews.Length; i++)
            {
                Label videoView = videoViews[i];
                Image imgVolume = volumes[i];
                if (videoView.DataContext is JCMediaChannelParticipant && ((JCMediaChannelParticipant)videoView.DataContext).userId == participant.userId)
                {
                    string uri;
                    switch (participant.volumeStatus)
                    {
                        case JCMediaChannelVolumeStatus.SILENCE:
                            uri = "/images/voice0.png";
                            imgVolume.Visibility = Visibility.Visible;
                            break;
                        case JCMediaChannelVolumeStatus.LOW:
                            uri = "/images/voice1.png";
                            imgVolume.Visibility = Visibility.Visible;
                            break;
                        case JCMediaChannelVolumeStatus.MEDIUM:
                            uri = "/images/voice2.png";
                            imgVolume.Visibility = Visibility.Visible;
                            break;
                        case JCMediaChannelVolumeStatus.HIGH:
                            uri = "/images/voice3.png";
                            imgVolume.Visibility = Visibility.Visible;
                            break;
                        case JCMediaChannelVolumeStatus.FULL:
                            uri = "/images/voice4.png";
                            imgVolume.Visibility = Visibility.Visible;
                            break;
                        default:
                            uri = "/images/voice0.png";
                            imgVolume.Visibility = Visibility.Visible;
                            break;
                    }
                    BitmapImage source = new BitmapImage(new Uri(uri, UriKind.Relative));
                    imgVolume.Source = source;
                    break;
                }
            }
            if (fullScreenVideoView.DataContext is JCMediaChannelParticipant)
            {
                string uri;
                switch (((JCMediaChannelParticipant)fullScreenVideoView.DataContext).volumeStatus)
                {
                    case JCMediaChannelVolumeStatus.SILENCE:
                        uri = "/images/voice0.png";
                        imgFullScreenVolume.Visibility = Visibility.Visible;
                        break;
                    case JCMediaChannelVolumeStatus.LOW:
                        uri = "/images/voice1.png";
                        imgFullScreenVolume.Visibility = Visibility.Visible;
                        break;
                    case JCMediaChannelVolumeStatus.MEDIUM:
                        uri = "/images/voice2.png";
                        imgFullScreenVolume.Visibility = Visibility.Visible;
                        break;
                    case JCMediaChannelVolumeStatus.HIGH:
                        uri = "/images/voice3.png";
                        imgFullScreenVolume.Visibility = Visibility.Visible;
                        break;
                    case JCMediaChannelVolumeStatus.FULL:
                        uri = "/images/voice4.png";
                        imgFullScreenVolume.Visibility = Visibility.Visible;
                        break;
                    default:
                        uri = "/images/voice0.png";
                        imgFullScreenVolume.Visibility = Visibility.Visible;
                        break;
                }
                BitmapImage source = new BitmapImage(new Uri(uri, UriKind.Relative));
                imgFullScreenVolume.Source = source;
            }
        }

        /// <summary>
        /// Pushes the audio toggle's state to the channel. Changes that happen before the window is
        /// initialized or while it is hidden are ignored, so the toggle's initial state from XAML
        /// is not sent. IsChecked.Value throws if the toggle is ever indeterminate.
        /// </summary>
        private void btnVolume_Checked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnVolume_Checked");
            if (!IsInitialized || !IsVisible)
            {
                return;
            }
            bool enable = cbOpenVolume.IsChecked.Value;
            JCManager.Shared().MediaChannel.uploadLocalAudio = enable;
            JCManager.Shared().MediaChannel.enableUploadAudioStream(enable);
        }

        /// <summary>
        /// Pushes the video toggle's state to the channel; turning video on without a camera device
        /// unchecks the toggle and sends nothing.
        /// </summary>
        private void btnOpenVideo_Checked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnOpenVideo_Checked");
            if (!IsInitialized || !IsVisible)
            {
                return;
            }
            bool enable = cbOpenVideo.IsChecked.Value;
            JCMediaDeviceCamera camera = JCManager.Shared().mediaDevice.camera;
            if (enable && camera == null)
            {
                cbOpenVideo.IsChecked = false;
                return;
            }
            JCManager.Shared().MediaChannel.uploadLocalVideo = enable;
            JCManager.Shared().MediaChannel.enableUploadVideoStream(enable);
        }

        /// <summary>
        /// Toggles the doodle. A user who is not the presentor only sends a doodle-on message and
        /// changes nothing locally. The presentor opens the doodle window, redraws and sends
        /// doodle-on when checked, or closes the window and sends doodle-off when unchecked; an
        /// indeterminate state does nothing.
        /// </summary>
        private void btnDoodle_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnDoodle_Click");

            if (!JCManager.Shared().client.isSelf(presentorId))
            {
                JCManager.Shared().sendDoodleOnMessage();
                return;
            }
            if (btnDoodle.IsChecked == true)
            {
                DoodlePlugin.Entrance.Show(JCManager.Shared().client.userId, OnFrozenOffCallback);
                DoodlePlugin.Entrance.GetDoodleWindow().Owner = this;
                RefreshPreview();

                JCManager.Shared().sendDoodleOnMessage();
            }
            else if (btnDoodle.IsChecked == false)
            {
                DoodlePlugin.Entrance.CleanDoodle();
                if (DoodlePlugin.Entrance.GetDoodleWindow() != null)
                {
                    DoodlePlugin.Entrance.ClearDoodle();
                    DoodlePlugin.Entrance.Destroy();
                }
                JCManager.Shared().sendDoodleOffMessage();
            }
        }

        /// <summary>
        /// Runs when the doodle window closes. A close while the window is minimized, or with no
        /// freeze active, is ignored. Otherwise it sends the freeze-off message, clears the
        /// drawing, leaves the enlarged view, unchecks the doodle button, picks the layout again,
        /// redraws and brings this window to the front.
        /// </summary>
        private void OnFrozenOff(object sender, EventArgs e)
        {
            Console.WriteLine("FullScreenWindow OnFrozenOff");
            if (ifDoodleHidden || frozenImageUrl == null)
            {
                return;
            }
            JCManager.Shared().sendFrozenOffMessage();
            if (DoodlePlugin.Entrance.GetDoodleWindow() != null)
            {
                DoodlePlugin.Entrance.ClearDoodle();
            }
            frozenImageUrl = null;
            fullScreenVideoView.DataContext = null;
            btnDoodle.IsChecked = false;
            AutoChangeViewMode();
            RefreshPreview();
            Activate();
        }

        /// <summary>
        /// Starts or stops sharing. When another user is sharing, the local user may not change it
        /// and the toggle is reset. With no sharer, the first desktop is selected and sharing
        /// starts at frame rate 7, which needs at least one desktop or desktops[0] throws; when the
        /// local user is sharing, it stops.
        /// </summary>
        private void btnScreenShare_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnScreenShare_Click");
            string userId = JCManager.Shared().MediaChannel.screenUserId;
            if (!JCManager.Shared().client.isSelf(userId) && !string.IsNullOrEmpty(userId))
            {
                DialogWindow.Show(this, "仅开启人可以操作关闭", "关闭");
                btnScreenShare.IsChecked = false;
                return;
            }
            if (string.IsNullOrEmpty(userId))
            {
                List<JCMediaDeviceWindow> desktops = JCManager.Shared().mediaDevice.desktops;
                List<JCMediaDeviceWindow> windows = JCManager.Shared().mediaDevice.windows;
                JCManager.Shared().mediaDevice.screenshareWindow = desktops[0];
                long windowId = JCManager.Shared().mediaDevice.screenshareWindow.windowId;

                JCMediaChannel.ScreenShareParam screenShareParam = new JCMediaChannel.ScreenShareParam();
                screenShareParam.frameRate = 7;
                JCManager.Shared().MediaChannel.enableScreenOrWindowShare(true, screenShareParam);
            }
            else
            {
                JCManager.Shared().MediaChannel.enableScreenOrWindowShare(false, null);
            }
        }

        /// <summary>
        /// Restarts the elapsed-time clock from now on each successful join, so a rejoin after a
        /// broken connection starts again from 00:00:00.
        /// </summary>
        private void initTimer()
        {
            Console.WriteLine("FullScreenWindow initTimer");
            startTime = DateTime.Now;
            timer.Tick -= dgEventHandler;
            timer.Tick += dgEventHandler;
            timer.Start();
        }

        private void clearTimer()
        {
            Console.WriteLine("FullScreenWindow clearTimer");
            timer.Tick -= dgEventHandler;
            timer.Stop();
        }

        /// <summary>
        /// Formats the elapsed time as HH:MM:SS on the UI thread. Example: 1 h 2 min 5 s gives
        /// "01:02:05". TimeSpan.Hours counts only whole hours within the current day, so 25 hours
        /// shows as "01".
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            Task.Run(delegate
            {
            }).ContinueWith(delegate (Task rs)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    currentTime = DateTime.Now;
                    TimeSpan span = currentTime - startTime;
                    string seconds = string.Format(span.Seconds >= 10 ? "{0}" : "0{0}", span.Seconds);
                    string minutes = string.Format(span.Minutes >= 10 ? "{0}" : "0{0}", span.Minutes);
                    string hours = string.Format(span.Hours >= 10 ? "{0}" : "0{0}", span.Hours);
                    string title = string.Format("远程协作中 - {0}:{1}:{2}", hours, minutes, seconds);
                    lbTitle.Content = title;
                });
            });
        }

        /// <summary>
        /// Cancels each pending invitation by message; OnClosing calls it before clearing the list,
        /// since the list is what it iterates.
        /// </summary>
        private void CancelInvitation()
        {
            foreach (MemberItem item in invitationUsers)
            {
                JCManager.Shared().sendCancelAccountCallMessage(item.UserId);
            }
        }

        /// <summary>
        /// DragMove returns only when the mouse button is released, so the redraw afterwards moves
        /// the doodle overlay to the window's new position through HandleDoodleLocation.
        /// </summary>
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();

                RefreshPreview();
            }
        }

        /// <summary>
        /// Detects a double click on the title bar. Each click raises the count and starts a new
        /// one-second timer that resets it; an even count toggles maximized. Example: a first click
        /// sets the count to 1 and starts timer A; a second click within a second makes it 2,
        /// toggles the state and resets it to 0; timer A still fires later and resets 0 to 0.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("FullScreenWindow TitleBar_MouseDown");
            ++clickCount;
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 1, 0);
            timer.Tick += delegate {
                timer.IsEnabled = false;
                clickCount = 0;
            };
            timer.IsEnabled = true;
            if (clickCount % 2 == 0)
            {
                timer.IsEnabled = false;
                clickCount = 0;
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
        }

        private void Btn_min_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow Btn_min_Click");
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Keeps the doodle window in step with minimize and restore during a freeze. Minimizing
        /// redraws the frozen view, records in ifDoodleHidden that the doodle was showing, then
        /// dismisses the doodle window. Restoring or maximizing reopens it once and redraws. Other
        /// state changes return at once.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            Console.WriteLine("FullScreenWindow Window_StateChanged");
            switch (WindowState)
            {
                default: return;
                case WindowState.Minimized:
                    {
                        if (frozenImageUrl != null)
                        {
                            ifDoodleHidden = HandleFrozen(fullScreenVideoView, fullScreenGridView);

                            if (DoodlePlugin.Entrance.GetDoodleWindow() != null)
                            {
                                DoodlePlugin.Entrance.dismissDoodle();
                            }
                        }
                        break;
                    }
                case WindowState.Normal:
                case WindowState.Maximized:
                    {
                        if (ifDoodleHidden)
                        {
                            ifDoodleHidden = false;
                            DoodlePlugin.Entrance.Show(JCManager.Shared().client.userId, OnFrozenOffCallback);
                            DoodlePlugin.Entrance.GetDoodleWindow().Owner = this;
                            RefreshPreview();
                        }
                        break;
                    }
            }
        }

        private void Btn_max_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow Btn_max_Click");
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                return;
            }
            WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Same end-or-leave behaviour as btnHangUp_Click.
        /// </summary>
        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow Btn_close_Click");
            if (JCManager.Shared().client.isSelf(groupId))
            {
                DialogWindow.Show(this, "协作即将解散", "确定", "取消", delegate
                {
                    JCManager.Shared().MediaChannel.stop();
                    Close();
                }, delegate
                {
                });
            }
            else
            {
                JCManager.Shared().MediaChannel.leave();
                Close();
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            //添加人员
            Console.WriteLine("FullScreenWindow MenuItem_Click");
            // Re-queries the invite list.
            initCallUserList(true);
        }

        /// <summary>
        /// The close branch compares the event's KeyStates with the current key states of F4 and
        /// requires Alt to be the only modifier held, then ends or leaves the session like the
        /// close button. The send branch compares with Enter's states and also requires the chat
        /// box to have focus.
        /// </summary>
        private void Windows_Keydown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("FullScreenWindow Windows_Keydown");
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                Console.WriteLine("Windows_Keydown Alt+F4");
                if (JCManager.Shared().client.isSelf(groupId))
                {
                    DialogWindow.Show(this, "协作即将解散", "确定", "取消", delegate
                    {
                        JCManager.Shared().MediaChannel.stop();
                        Close();
                    }, delegate
                    {
                    });
                }
                else
                {
                    JCManager.Shared().MediaChannel.leave();
                    Close();
                }
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.Enter) && tbChatMessage.IsFocused)
            {
                SendMessage();
            }
        }

        /// <summary>
        /// Invites the user whose row button was clicked. The list must be loaded, and the row is
        /// found from the button's list item. An invitation is sent only if the user is not already
        /// pending and the row's status is "邀请"; then the row shows "呼叫中", the user is added to the
        /// pending list with DEFAULT state (so the web icon is shown), and the layout and tiles are
        /// rebuilt. The list is refreshed in every case.
        /// </summary>
        private void btnInvitation_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow btnInvitation_Click");
            if (lbxCallUsers.ItemsSource == null)
            {
                DialogWindow.Show(this, "列表未初始化", "关闭");
                return;
            }
            InvitationUser invitationUser = ((ListBoxItem)lbxCallUsers.ContainerFromElement((Button)sender)).Content as InvitationUser;
            bool selected = false;
            foreach (MemberItem memberItem in invitationUsers)
            {
                if (string.Equals(memberItem.UserId, invitationUser.userAcount))
                {
                    selected = true;
                    break;
                }
            }
            if (!selected && string.Equals(invitationUser.status, "邀请"))
            {
                invitationUser.status = "呼叫中";
                invitationUser.enable = false;
                JCManager.Shared().sendInvitationMessage(groupId, invitationUser.userAcount);
                MemberItem item = new MemberItem("/images/头像@2x.png", invitationUser.userAcount, invitationUser.userLoginName, null, JCMediaChannelCustomState.DEFAULT);
                invitationUsers.Add(item);
                AutoChangeViewMode();
                RefreshPreview();
            }
            lbxCallUsers.Items.Refresh();
        }

        /// <summary>
        /// Cleans up after the base Closing event has been raised. Pending invitations are
        /// cancelled before the pending list is cleared; channel handlers, the timer, screen
        /// sharing, the doodle window and the recorder are then shut down.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            Console.WriteLine("FullScreenWindow OnClosing");
            CancelInvitation();
            invitationUsers.Clear();
            InitializeDelegate(false);
            clearTimer();
            JCManager.Shared().MediaChannel.enableScreenOrWindowShare(false, null);
            DoodlePlugin.Entrance.CleanDoodle();
            if (DoodlePlugin.Entrance.GetDoodleWindow() != null)
            {
                DoodlePlugin.Entrance.ClearDoodle();
                DoodlePlugin.Entrance.Destroy();
            }
            StopRecorder();
        }

        /// <summary>
        /// Toggles the enlarged view from a tile's enlarge icon. With no enlarged view, the tile's
        /// participant becomes the enlarged one, a numbered index image is shown (tiles 10 to 16
        /// reuse the ninth), and the layout switches to 1. An empty or invitee tile has no
        /// participant, so DataContext stays null and the redraw draws the grid in layout 1.
        /// Clicking again ends any freeze locally, without a freeze-off message, and picks the
        /// layout again.
        /// </summary>
        private void imgFullScreen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("FullScreenWindow imgFullScreen_MouseDown");
            if (fullScreenVideoView.DataContext == null)
            {
                string uri;
                switch (((Image)sender).Name)
                {
                    case "imgFullScreen1":
                        fullScreenVideoView.DataContext = videoView1.DataContext;
                        uri = "/images/1.png";
                        break;
                    case "imgFullScreen2":
                        fullScreenVideoView.DataContext = videoView2.DataContext;
                        uri = "/images/2.png";
                        break;
                    case "imgFullScreen3":
                        fullScreenVideoView.DataContext = videoView3.DataContext;
                        uri = "/images/3.png";
                        break;
                    case "imgFullScreen4":
                        fullScreenVideoView.DataContext = videoView4.DataContext;
                        uri = "/images/4.png";
                        break;
                    case "imgFullScreen5":
                        fullScreenVideoView.DataContext = videoView5.DataContext;
                        uri = "/images/5.png";
                        break;
                    case "imgFullScreen6":
                        fullScreenVideoView.DataContext = videoView6.DataContext;
                        uri = "/images/6.png";
                        break;
                    case "imgFullScreen7":
                        fullScreenVideoView.DataContext = videoView7.DataContext;
                        uri = "/images/7.png";
                        break;
                    case "imgFullScreen8":
                        fullScreenVideoView.DataContext = videoView8.DataContext;
                        uri = "/images/8.png";
                        break;
                    case "imgFullScreen9":
                        fullScreenVideoView.DataContext = videoView9.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen10":
                        fullScreenVideoView.DataContext = videoView10.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen11":
                        fullScreenVideoView.DataContext = videoView11.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen12":
                        fullScreenVideoView.DataContext = videoView12.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen13":
                        fullScreenVideoView.DataContext = videoView13.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen14":
                        fullScreenVideoView.DataContext = videoView14.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen15":
                        fullScreenVideoView.DataContext = videoView15.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgFullScreen16":
                        fullScreenVideoView.DataContext = videoView16.DataContext;
                        uri = "/images/9.png";
                        break;
                    default:
                        uri = "/images/1.png";
                        break;
                }
                BitmapImage source = new BitmapImage(new Uri(uri, UriKind.Relative));
                imgFullScreenIndex.Source = source;
                ChangeViewMode(1);
            }
            else
            {
                frozenImageUrl = null;
                fullScreenVideoView.DataContext = null;
                AutoChangeViewMode();
            }
            RefreshPreview();
        }

        /// <summary>
        /// Rebuilds the member list when the second tab is selected and re-queries the invite list
        /// when the third is. Marking the event handled stops it from bubbling further.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Console.WriteLine("FullScreenWindow tabControl_SelectionChanged");
            e.Handled = true;
            switch (tabControl.SelectedIndex)
            {
                default: 
                    break;
                case 0:
                    break;
                case 1:
                    initMeettingUserList();
                    break;
                case 2:
                    initCallUserList(true); 
                    break;
            }
        }

        /// <summary>
        /// Starts a freeze-frame from a tile or the enlarged view. It refuses when a freeze is
        /// already active or anyone shares a screen. The chosen participant's canvas is snapshotted
        /// at 1920 x 1080 into a new frozen_ file named by the current file time in the Frozen
        /// folder, which is uploaded; on success the URL is stored and broadcast, the layout
        /// switches to 1 and the redraw shows the frozen image.
        /// </summary>
        private void imgFrozon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("FullScreenWindow imgFrozon_MouseDown");
            if (frozenImageUrl != null)
            {
                DialogWindow.Show(this, "关闭画面时不能开启冻屏", "关闭");
                return;
            }
            if (JCManager.Shared().MediaChannel.screenUserId != null)
            {
                DialogWindow.Show(this, "共享时不能开启涂鸦", "关闭");
                return;
            }

            Image img = (Image)sender;
            string resultUri;
            string fileName = string.Format("{0}{1}.png", "frozen_", DateTime.Now.ToFileTime());
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "Frozen"));
            // Create does nothing if the folder already exists.
            directoryInfo.Create();
            string filePath = Path.Combine(directoryInfo.FullName, fileName);
            // From the grid the clicked tile's participant becomes the enlarged one and that
            // tile's canvas is used; from the enlarged view the existing full view canvas is used.
            // A null canvas writes no file, which later shows the snapshot failure dialog.
            if (fullScreenVideoView.DataContext == null)
            {
                switch (img.Name)
                {
                    case "imgFrozon1":
                        fullScreenVideoView.DataContext = videoView1.DataContext;
                        canvas1?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/1.png";
                        break;
                    case "imgFrozon2":
                        fullScreenVideoView.DataContext = videoView2.DataContext;
                        canvas2?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/2.png";
                        break;
                    case "imgFrozon3":
                        fullScreenVideoView.DataContext = videoView3.DataContext;
                        canvas3?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/3.png";
                        break;
                    case "imgFrozon4":
                        fullScreenVideoView.DataContext = videoView4.DataContext;
                        canvas4?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/4.png";
                        break;
                    case "imgFrozon5":
                        fullScreenVideoView.DataContext = videoView5.DataContext;
                        canvas5?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/5.png";
                        break;
                    case "imgFrozon6":
                        fullScreenVideoView.DataContext = videoView6.DataContext;
                        canvas6?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/6.png";
                        break;
                    case "imgFrozon7":
                        fullScreenVideoView.DataContext = videoView7.DataContext;
                        canvas7?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/7.png";
                        break;
                    case "imgFrozon8":
                        fullScreenVideoView.DataContext = videoView8.DataContext;
                        canvas8?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/8.png";
                        break;
                    case "imgFrozon9":
                        fullScreenVideoView.DataContext = videoView9.DataContext;
                        canvas9?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon10":
                        fullScreenVideoView.DataContext = videoView10.DataContext;
                        canvas10?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon11":
                        fullScreenVideoView.DataContext = videoView11.DataContext;
                        canvas11?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon12":
                        fullScreenVideoView.DataContext = videoView12.DataContext;
                        canvas12?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon13":
                        fullScreenVideoView.DataContext = videoView13.DataContext;
                        canvas13?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon14":
                        fullScreenVideoView.DataContext = videoView14.DataContext;
                        canvas14?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon15":
                        fullScreenVideoView.DataContext = videoView15.DataContext;
                        canvas15?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    case "imgFrozon16":
                        fullScreenVideoView.DataContext = videoView16.DataContext;
                        canvas16?.snapshot(1920, 1080, filePath);
                        resultUri = "/images/9.png";
                        break;
                    default:
                        // An unknown sender returns before anything else changes.
                        return;
                }
            }
            else
            {
                // The tile matching the enlarged participant is found by reference equality of
                // DataContext, which picks the index image; tiles 10 to 16 reuse the ninth, and no
                // match falls back to the first.
                if (fullScreenVideoView.DataContext == videoView1.DataContext)
                {
                    resultUri = "/images/1.png";
                }
                else if (fullScreenVideoView.DataContext == videoView2.DataContext)
                {
                    resultUri = "/images/2.png";
                }
                else if (fullScreenVideoView.DataContext == videoView3.DataContext)
                {
                    resultUri = "/images/3.png";
                }
                else if (fullScreenVideoView.DataContext == videoView4.DataContext)
                {
                    resultUri = "/images/4.png";
                }
                else if (fullScreenVideoView.DataContext == videoView5.DataContext)
                {
                    resultUri = "/images/5.png";
                }
                else if (fullScreenVideoView.DataContext == videoView6.DataContext)
                {
                    resultUri = "/images/6.png";
                }
                else if (fullScreenVideoView.DataContext == videoView7.DataContext)
                {
                    resultUri = "/images/7.png";
                }
                else if (fullScreenVideoView.DataContext == videoView8.DataContext)
                {
                    resultUri = "/images/8.png";
                }
                else if (fullScreenVideoView.DataContext == videoView9.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView10.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView11.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView12.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView13.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView14.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView15.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else if (fullScreenVideoView.DataContext == videoView16.DataContext)
                {
                    resultUri = "/images/9.png";
                }
                else
                {
                    resultUri = "/images/1.png";
                }
                fullScreenCanvas?.snapshot(1920, 1080, filePath);
            }

            // Gives the snapshot time to reach the disk before checking for the file; the wait
            // blocks the UI thread.
            Thread.Sleep(100);
            if (!File.Exists(filePath) || !new FileInfo(filePath).Exists)
            {
                DialogWindow.Show(this, "截图失败", "关闭");
                return;
            }
            // Returns null on any failure after showing its own dialog, or without a dialog for a
            // non-OK HTTP status, so a second dialog follows.
            string tempFrozenImageUrl = upload(directoryInfo.FullName, fileName);
            if (tempFrozenImageUrl == null)
            {
                DialogWindow.Show(this, "开启冻屏失败，请检查网络后重试", "关闭");
                return;
            }
            else
            {
                frozenImageUrl = tempFrozenImageUrl;
                // The URL and the local file name are both broadcast; other clients start their
                // freeze from the "70001" message handled in OnMessageReceive.
                JCManager.Shared().sendFrozenOnMessage(tempFrozenImageUrl, fileName);
                ChangeViewMode(1);
                BitmapImage source = new BitmapImage(new Uri(resultUri, UriKind.Relative));
                imgFullScreenIndex.Source = source;
            }
            RefreshPreview();
        }

        /// <summary>
        /// Uploads one file as the multipart field "file" to the Domain setting plus a fixed upload
        /// path, blocking on the results. On HTTP 200 with success true and code 200, the returned
        /// message is the stored file name and the result is FrozenDomain, a slash and that name,
        /// so "D" and "f.png" give "D/f.png". Code 500 shows the server message if present; other
        /// failures show a generic dialog and return null. A missing JSON key throws and is caught
        /// by the general catch.
        /// </summary>
        private string upload(string filePath, string fileName)
        {
            Console.WriteLine("FullScreenWindow upload");
            string domain = Properties.Settings.Default.Domain;
            string uri = $"{domain}/jeecg-boot/sys/upload/uploadFile?bucketName=collaboration";
            using HttpClient client = new HttpClient();
            using MultipartFormDataContent data = new MultipartFormDataContent();
            string fullPath = Path.Combine(filePath, fileName);

            try
            {
                ByteArrayContent content = new ByteArrayContent(File.ReadAllBytes(fullPath));
                data.Add(content, "file", fileName);
                HttpResponseMessage httpResponse = client.PostAsync(uri, data).Result;
                string result = httpResponse.Content.ReadAsStringAsync().Result;
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    JObject jObject = JObject.Parse(result);
                    bool success = jObject["success"].ToObject<bool>();
                    int code = jObject["code"].ToObject<int>();
                    Result temp = jObject["result"].ToObject<Result>();
                    long timestamp = jObject["timestamp"].ToObject<long>();
                    string expectFileName = jObject["message"].ToObject<string>();
                    if (success && code == 200)
                    {
                        string frozenDomain = Properties.Settings.Default.FrozenDomain;
                        return $"{frozenDomain}/{expectFileName}";
                    }
                    else if (code == 500 && expectFileName != null)
                    {
                        DialogWindow.Show(this, expectFileName, "关闭");
                    }
                    else if (code == 500 && expectFileName == null)
                    {
                        DialogWindow.Show(this, "当前网格不佳，请重新开启冻屏", "关闭");
                    }
                    else
                    {
                        DialogWindow.Show(this, "当前网格不佳，请重新开启冻屏", "关闭");
                    }
                }
            }
            catch (FileNotFoundException)
            {
                DialogWindow.Show(this, "文件不存在，请重试", "关闭");
            }
            catch (Exception)
            {
                DialogWindow.Show(this, "当前网格不佳，请重新开启冻屏", "关闭");
            }
            return null;
        }

        /// <summary>
        /// Renders a WPF element into a GDI+ bitmap and saves it under the Frozen folder. A width
        /// or height of 0 means the element's actual size, and x and y are passed as the bitmap's
        /// horizontal and vertical DPI arguments. The WPF pixel format name picks the GDI+ format,
        /// with 24 bpp as the fallback. On any failure the bitmap is disposed and null is returned;
        /// otherwise the caller owns the returned bitmap.
        /// </summary>
        private System.Drawing.Bitmap SnapShot(FrameworkElement element, string fileName, int width = 0, int height = 0, int x = 0, int y = 0)
        {
            Console.WriteLine("FullScreenWindow SnapShot");
            if (width == 0) { width = (int)element.ActualWidth; }
            if (height == 0) { height = (int)element.ActualHeight; }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, x, y, PixelFormats.Default);
            bitmap.Render(element);
            System.Drawing.Bitmap result = null;
            try
            {
                System.Drawing.Imaging.PixelFormat pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                switch (bitmap.Format.ToString())
                {
                    case "Rgb24":
                    case "Bgr24":
                        pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                        break;
                    case "Bgra32":
                        pf = System.Drawing.Imaging.PixelFormat.Format32bppPArgb;
                        break;
                    case "Bgr32":
                        pf = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                        break;
                    case "Pbgra32":
                        pf = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                        break;
                    default:
                        pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                        break;
                }
                result = new System.Drawing.Bitmap(width, height, pf);
                System.Drawing.Imaging.BitmapData bmpData = result.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, result.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, pf);
                // Int32Rect.Empty copies the whole image, and the buffer size Height * Stride
                // matches the locked bitmap data.
                bitmap.CopyPixels(Int32Rect.Empty, bmpData.Scan0, bmpData.Height * bmpData.Stride, bmpData.Stride);
                result.UnlockBits(bmpData);
                DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "Frozen"));
                directoryInfo.Create();
                string str = Path.Combine(directoryInfo.FullName, fileName);
                result.Save(str);
            }
            catch
            {
                if (result != null) { result.Dispose(); result = null; }
            }
            return result;
        }

        /// <summary>
        /// Enters or leaves the enlarged view like imgFullScreen_MouseDown, with the same
        /// participant and index image choice, but leaving it does not clear frozenImageUrl.
        /// </summary>
        private void imgLaserPointer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("FullScreenWindow imgLaserPointer_MouseDown");
            if (fullScreenVideoView.DataContext == null)
            {
                string uri;
                switch (((Image)sender).Name)
                {
                    case "imgLaserPointer1":
                        fullScreenVideoView.DataContext = videoView1.DataContext;
                        uri = "/images/1.png";
                        break;
                    case "imgLaserPointer2":
                        fullScreenVideoView.DataContext = videoView2.DataContext;
                        uri = "/images/2.png";
                        break;
                    case "imgLaserPointer3":
                        fullScreenVideoView.DataContext = videoView3.DataContext;
                        uri = "/images/3.png";
                        break;
                    case "imgLaserPointer4":
                        fullScreenVideoView.DataContext = videoView4.DataContext;
                        uri = "/images/4.png";
                        break;
                    case "imgLaserPointer5":
                        fullScreenVideoView.DataContext = videoView5.DataContext;
                        uri = "/images/5.png";
                        break;
                    case "imgLaserPointer6":
                        fullScreenVideoView.DataContext = videoView6.DataContext;
                        uri = "/images/6.png";
                        break;
                    case "imgLaserPointer7":
                        fullScreenVideoView.DataContext = videoView7.DataContext;
                        uri = "/images/7.png";
                        break;
                    case "imgLaserPointer8":
                        fullScreenVideoView.DataContext = videoView8.DataContext;
                        uri = "/images/8.png";
                        break;
                    case "imgLaserPointer9":
                        fullScreenVideoView.DataContext = videoView9.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer10":
                        fullScreenVideoView.DataContext = videoView10.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer11":
                        fullScreenVideoView.DataContext = videoView11.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer12":
                        fullScreenVideoView.DataContext = videoView12.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer13":
                        fullScreenVideoView.DataContext = videoView13.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer14":
                        fullScreenVideoView.DataContext = videoView14.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer15":
                        fullScreenVideoView.DataContext = videoView15.DataContext;
                        uri = "/images/9.png";
                        break;
                    case "imgLaserPointer16":
                        fullScreenVideoView.DataContext = videoView16.DataContext;
                        uri = "/images/9.png";
                        break;
                    default:
                        uri = "/images/1.png";
                        break;
                }
                BitmapImage source = new BitmapImage(new Uri(uri, UriKind.Relative));
                imgFullScreenIndex.Source = source;
                ChangeViewMode(1);
            }
            else
            {
                fullScreenVideoView.DataContext = null;
                AutoChangeViewMode();
            }
            RefreshPreview();
        }

        // 摄像头 + 1档
        private void imgCameraPlus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Sends a camera step-up request for the clicked tile's participant together with
            // groupId; a tile with no participant sends nothing. In the enlarged view the request
            // goes to the enlarged participant, whichever icon was clicked.
            Console.WriteLine("FullScreenWindow imgCameraPlus_MouseDown");
            if (fullScreenVideoView.DataContext == null)
            {
                switch (((Image)sender).Name)
                {
                    case "imgCameraPlus1":
                        JCMediaChannelParticipant participantImgCameraPlus1 = videoView1.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus1 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus1.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus2":
                        JCMediaChannelParticipant participantImgCameraPlus2 = videoView2.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus2 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus2.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus3":
                        JCMediaChannelParticipant participantImgCameraPlus3 = videoView3.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus3 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus3.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus4":
                        JCMediaChannelParticipant participantImgCameraPlus4 = videoView4.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus4 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus4.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus5":
                        JCMediaChannelParticipant participantImgCameraPlus5 = videoView5.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus5 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus5.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus6":
                        JCMediaChannelParticipant participantImgCameraPlus6 = videoView6.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus6 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus6.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus7":
                        JCMediaChannelParticipant participantImgCameraPlus7 = videoView7.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus7 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus7.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus8":
                        JCMediaChannelParticipant participantImgCameraPlus8 = videoView8.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus8 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus8.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus9":
                        JCMediaChannelParticipant participantImgCameraPlus9 = videoView9.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus9 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus9.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus10":
                        JCMediaChannelParticipant participantImgCameraPlus10 = videoView10.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus10 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus10.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus11":
                        JCMediaChannelParticipant participantImgCameraPlus11 = videoView11.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus11 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus11.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus12":
                        JCMediaChannelParticipant participantImgCameraPlus12 = videoView12.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus12 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus12.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus13":
                        JCMediaChannelParticipant participantImgCameraPlus13 = videoView13.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus13 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus13.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus14":
                        JCMediaChannelParticipant participantImgCameraPlus14 = videoView14.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus14 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus14.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus15":
                        JCMediaChannelParticipant participantImgCameraPlus15 = videoView15.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus15 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus15.userId, groupId);
                        }
                        break;
                    case "imgCameraPlus16":
                        JCMediaChannelParticipant participantImgCameraPlus16 = videoView16.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraPlus16 != null)
                        {
                            JCManager.Shared().sendCameraPlusMessage(participantImgCameraPlus16.userId, groupId);
                        }
                        break;
                }
            }
            else
            {
                if (fullScreenVideoView.DataContext is JCMediaChannelParticipant)
                {
                    JCManager.Shared().sendCameraPlusMessage(((JCMediaChannelParticipant)fullScreenVideoView.DataContext).userId, groupId);
                }
            }
        }

        // 摄像头 - 1档
        private void imgCameraReduce_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mirrors imgCameraPlus_MouseDown but sends the step-down request, with the same tile
            // lookup and enlarged-view rule.
            Console.WriteLine("FullScreenWindow imgCameraReduce_MouseDown");
            if (fullScreenVideoView.DataContext == null)
            {
                switch (((Image)sender).Name)
                {
                    case "imgCameraReduce1":
                        JCMediaChannelParticipant participantImgCameraReduce1 = videoView1.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce1 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce1.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce2":
                        JCMediaChannelParticipant participantImgCameraReduce2 = videoView2.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce2 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce2.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce3":
                        JCMediaChannelParticipant participantImgCameraReduce3 = videoView3.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce3 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce3.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce4":
                        JCMediaChannelParticipant participantImgCameraReduce4 = videoView4.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce4 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce4.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce5":
                        JCMediaChannelParticipant participantImgCameraReduce5 = videoView5.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce5 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce5.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce6":
                        JCMediaChannelParticipant participantImgCameraReduce6 = videoView6.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce6 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce6.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce7":
                        JCMediaChannelParticipant participantImgCameraReduce7 = videoView7.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce7 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce7.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce8":
                        JCMediaChannelParticipant participantImgCameraReduce8 = videoView8.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce8 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce8.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce9":
                        JCMediaChannelParticipant participantImgCameraReduce9 = videoView9.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce9 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce9.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce10":
                        JCMediaChannelParticipant participantImgCameraReduce10 = videoView10.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce10 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce10.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce11":
                        JCMediaChannelParticipant participantImgCameraReduce11 = videoView11.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce11 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce11.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce12":
                        JCMediaChannelParticipant participantImgCameraReduce12 = videoView12.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce12 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce12.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce13":
                        JCMediaChannelParticipant participantImgCameraReduce13 = videoView13.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce13 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce13.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce14":
                        JCMediaChannelParticipant participantImgCameraReduce14 = videoView14.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce14 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce14.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce15":
                        JCMediaChannelParticipant participantImgCameraReduce15 = videoView15.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce15 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce15.userId, groupId);
                        }
                        break;
                    case "imgCameraReduce16":
                        JCMediaChannelParticipant participantImgCameraReduce16 = videoView16.DataContext as JCMediaChannelParticipant;
                        if (participantImgCameraReduce16 != null)
                        {
                            JCManager.Shared().sendCameraReduceMessage(participantImgCameraReduce16.userId, groupId);
                        }
                        break;
                }
            }
            else
            {
                if (fullScreenVideoView.DataContext is JCMediaChannelParticipant)
                {
                    JCManager.Shared().sendCameraReduceMessage(((JCMediaChannelParticipant)fullScreenVideoView.DataContext).userId, groupId);
                }
            }
        }
    }
}
