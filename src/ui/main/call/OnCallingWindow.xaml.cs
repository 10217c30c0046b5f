/*
 * Incoming-invitation window that shows the inviter's name and account, rings, pulses the Accept
 * button and waits for an answer. Loading attaches the online-message callback and starts a
 * one-second timer, the animation and a looping ringtone; unloading detaches the callback and
 * stops the timer and ringtone. Accept and Hang Up each run their callback and close the window.
 * The window also closes with the matching callback after the 30-second timeout, or when the
 * inviter sends a hang-up message.
 */
using JCSample.JCWrapper;
using pc_obtetia_collaboration.model;
using System;
using System.Media;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using static JCSample.JCWrapper.JCManager;

namespace pc_obtetia_collaboration.ui.main.call {
    /// <summary>
    /// OnCallingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OnCallingWindow : Window {
        internal RoutedEventHandler onLoadedRoutedEventHandler => new RoutedEventHandler(LoadedRoutedEventHandler);
        internal RoutedEventHandler onUnloadedRoutedEventHandler => new RoutedEventHandler(UnloadedRoutedEventHandler);

        /// <summary>
        /// Each read makes a new delegate; removal still matches because delegates with the same
        /// target and method compare equal.
        /// </summary>
        internal DgOnOnlineMessageReceive dgOnOnlineMessageReceive=>new DgOnOnlineMessageReceive(OnOnlineMessageReceive);

        private DispatcherTimer timer = new DispatcherTimer() {
            Interval = TimeSpan.FromSeconds(1)
        };
        /// <summary>
        /// Seconds before the invitation times out; compared in timer_Tick.
        /// </summary>
        private readonly int TIME_OUT = 30; // 30s
        private EventHandler dgEventHandler => new System.EventHandler(timer_Tick);
        private readonly String userLoginName;
        private readonly String userAcount;
        /// <summary>
        /// These callbacks may be null; each one is checked before it runs.
        /// </summary>
        private Action actOnAccept;
        private Action actOnHangUp;
        private Action actOnTimeOut;
        private DateTime startTime;
        private DateTime currentTime;
        private SoundPlayer player;


        public OnCallingWindow(String userLoginName, String userAcount, Action actOnAccept, Action actOnHangUp, Action actOnTimeOut) {
            this.userLoginName = userLoginName;
            this.userAcount = userAcount;
            this.actOnAccept = actOnAccept;
            this.actOnHangUp = actOnHangUp;
            this.actOnTimeOut = actOnTimeOut;
            InitializeComponent();
            this.Loaded += onLoadedRoutedEventHandler;
            this.Unloaded += onUnloadedRoutedEventHandler;
        }

        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e) {
            Console.WriteLine("OnCallingWindow LoadedRoutedEventHandler");
            InitializeDelegate(true);
            initView();
            initTimer();
            StartAnimation();
            StartPlaySound();
        }

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e) {
            Console.WriteLine("OnCallingWindow UnloadedRoutedEventHandler");
            // Detaching here stops a closed window from reacting to later hang-up messages.
            InitializeDelegate(false);
            clearTimer();
            StopPlaySound();
        }
        #region 绑定事件
        private void InitializeDelegate(bool init) {
            if (init) {
                Shared().dgOnOnlineMessageReceive += dgOnOnlineMessageReceive;
            } else {
                Shared().dgOnOnlineMessageReceive -= dgOnOnlineMessageReceive;
            }
        }
        #endregion

        /// <summary>
        /// Runs the button's callback before Close, so the callback executes while the window is
        /// still open.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            Button btn = sender as Button;
            if (btn != null) {
                switch (btn.Name) {
                    case "btnAccept":
                        if (actOnAccept != null) {
                            actOnAccept();
                        }
                        this.Close();
                        break;
                    case "btnHangUp":
                        if (actOnHangUp != null) {
                            actOnHangUp();
                        }
                        this.Close();
                        break;
                    default:
                        break;
                }
            }
        }

        private void initView() {
            this.lblName.Content = string.Format("{0}", userLoginName);
            this.lblUserId.Content = string.Format("{0}", userAcount);
            this.lblTooltip.Content = string.Format("{0} 邀请你参加协作", userLoginName);
        }

        private void initTimer() {
            // The timeout counts from when the window loaded, not from construction.
            this.startTime = DateTime.Now;
            // Removing before adding keeps a single subscription if Loaded runs more than once.
            timer.Tick -= dgEventHandler;
            timer.Tick += dgEventHandler;
            timer.Start(); 
        }

        private void clearTimer() {
            // 关闭计时器
            timer.Tick -= dgEventHandler;
            timer.Stop();
        }

        private void timer_Tick(object sender, EventArgs e) {
            this.currentTime = DateTime.Now;
            // Uses the Seconds component of the elapsed time; with a 1 s interval, the first tick
            // 30 to 59 s after load runs the timeout callback and closes the window.
            if ((this.currentTime - startTime).Seconds >= TIME_OUT) {
                // 关闭弹窗
                if (actOnTimeOut != null) {
                    actOnTimeOut();
                }
                this.Close();
            }
        }

        /**
         * 播放来电铃声
         * */
        private void StartPlaySound() {
            if (player == null) {
                // Created on first use and kept; PlayLooping repeats the sound until
                // StopPlaySound, which does nothing if no player exists.
                player = new SoundPlayer("call_ringtone.wav");
            }
            player?.PlayLooping();
        }

        /**
         * 结束播放来电铃声
         * */
        private void StopPlaySound() {
            player?.Stop();
        }

        private void OnOnlineMessageReceive(string userId, string content) {
            // Messages from the local user are ignored; others are parsed as JSON into
            // OnlineMsgBean, and any without a roomId are dropped.
            if (!Shared().client.isSelf(userId)) {
                JavaScriptSerializer jss = new JavaScriptSerializer();
                OnlineMsgBean msgBean = jss.Deserialize<OnlineMsgBean>(content);
                if (msgBean == null || msgBean.roomId == null) {
                    return;
                }
                string msgType = msgBean.msgType;
                string roomId = msgBean.roomId;
                switch (msgType) {
                    case "10003": // 挂断
                        // Only the user who sent this invitation can cancel it.
                        if (userId != userAcount) {
                            break;
                        }
                        if (actOnHangUp != null) {
                            actOnHangUp();
                        }
                        this.Close();
                        break;

                    default:
                        break;
                }
            }
        }

        private void StartAnimation() {
            // Grows the Accept button's Height by 5 over 300 ms, then shrinks it back, repeating
            // forever for a pulsing effect.
            DoubleAnimation animation = new DoubleAnimation() {
                By = 5,
                Duration = new Duration(TimeSpan.FromMilliseconds(300)),
            };
            Storyboard.SetTarget(animation, btnAccept);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Height"));

            new Storyboard() {
                AutoReverse = true,   // 自动与自己反向执行
                RepeatBehavior = RepeatBehavior.Forever, //  循环
                Children = {
                animation,
            }
            }.Begin();
        }
    }
}
