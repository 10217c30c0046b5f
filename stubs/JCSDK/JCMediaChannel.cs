// Stand-in for the cloud video SDK's media channel (conference) module. Instead of a cloud
// conference it keeps one channel in this process with self as its only participant; there are no
// peers, so messages go nowhere, and queries answer from what this process knows.
using System;
using System.Collections.Generic;
using JCSDK.JCMediaDevice;

namespace JCSDK.JCMediaChannel
{
    /// <summary>
    /// The two names of one custom state share a value: YCXZ is the delivery helmet.
    /// </summary>
    public enum JCMediaChannelCustomState
    {
        DEFAULT = 0,
        JCMediaChannelCustomStateYCXZ = 1, DELIVERY_HELMET = 1,
        JCMediaChannelCustomStateAPP = 2, APP = 2,
        JCMediaChannelCustomStatePC = 3, PC = 3
    }

    /// <summary>
    /// homepage and FullScreenWindow name the same reasons differently; each pair shares a value.
    /// A normal leave is QuitChannel (homepage waits for it after leave) and SUCCESS (FullScreenWindow's
    /// leave handler does nothing for it). Succeed is the result of a successful join, query or stop
    /// and has to differ from QuitChannel, because homepage's join switch lists both.
    /// </summary>
    public enum JCMediaChannelReason
    {
        JCMediaChannelReasonSucceed = 0,
        JCMediaChannelReasonQuitChannel = 1, SUCCESS = 1,
        JCMediaChannelReasonOutline = 2, REMOTE_BROKEN = 2,
        JCMediaChannelReasonRoomClose = 3, CLOSE_BY_SERV = 3,
        JCMediaChannelReasonOtherClientInThisAccount = 4, KICKED = 4,
        JCMediaChannelReasonAccountOffline = 5,
        JCMediaChannelReasonNetworkTimeout = 6,
        JCMediaChannelReasonNotLogin = 7,
        JCMediaChannelReasonNotOperate = 8,
        JCMediaChannelReasonOriginalProcessNotExit = 9,
        JCMediaChannelReasonRoomFull = 10,
        JCMediaChannelReasonSubTokenFailed = 11,
        JCMediaChannelReasonSystemError = 12,
        JCMediaChannelReasonSystenParamError = 13,
        JCMediaChannelReasonUnknown = 14
    }

    public enum JCMediaChannelState
    {
    }

    public enum JCMediaChannelNetworkStatus
    {
        OFFLINE,
        VERY_BAD,
        BAD,
        AVERAGE,
        GOOD,
        EXCELLENT
    }

    public enum JCMediaChannelVolumeStatus
    {
        SILENCE,
        LOW,
        MEDIUM,
        HIGH,
        FULL
    }

    public enum JCMediaChannelPictureSize
    {
        SMALL
    }

    public enum JCMediaChannelMaxResolution
    {
        HIGH_RESOLUTION
    }

    public interface JCMediaChannelCallback
    {
        void onMediaChannelStateChange(JCMediaChannelState state, JCMediaChannelState oldState);
        void onMediaChannelPropertyChange(JCMediaChannel.PropChangeParam propChangeParam);
        void onJoin(bool result, JCMediaChannelReason reason, string channelId);
        void onLeave(JCMediaChannelReason reason, string channelId);
        void onStop(bool result, JCMediaChannelReason reason);
        void onQuery(int operationId, bool result, JCMediaChannelReason reason, JCMediaChannelQueryInfo queryInfo);
        void onParticipantJoin(JCMediaChannelParticipant participant);
        void onParticipantLeft(JCMediaChannelParticipant participant);
        void onParticipantUpdate(JCMediaChannelParticipant participant, JCMediaChannelParticipant.ChangeParam changeParam);
        void onMessageReceive(string type, string content, string fromUserId);
        void onInviteSipUserResult(int operationId, bool result, int reason);
        void onParticipantVolumeChange(JCMediaChannelParticipant participant);
    }

    public class JCMediaChannelQueryInfo
    {
        public string channelId { get; internal set; }
        public string number { get; internal set; }
        public int clientCount { get; internal set; }
        public List<string> participants { get; internal set; }
        /// <summary>Milliseconds since 1970 (UTC); 0 for a channel that isn't running.</summary>
        public long startTime { get; internal set; }
    }

    public class JCMediaChannelParticipant
    {
        public class ChangeParam
        {
        }

        private readonly JCMediaDevice.JCMediaDevice _device;

        public string userId { get; internal set; }
        public string displayName { get; internal set; }
        public bool isSelf { get; private set; }
        public bool audio { get; internal set; }
        public bool video { get; internal set; }
        public JCMediaChannelCustomState customState { get; internal set; }
        /// <summary>The stand-in microphone is silent and the channel is in-process.</summary>
        public JCMediaChannelVolumeStatus volumeStatus { get; private set; }
        public JCMediaChannelNetworkStatus networkStatus { get; private set; }

        internal JCMediaChannelParticipant(JCMediaDevice.JCMediaDevice device, bool isSelf)
        {
            _device = device;
            this.isSelf = isSelf;
            volumeStatus = JCMediaChannelVolumeStatus.SILENCE;
            networkStatus = JCMediaChannelNetworkStatus.EXCELLENT;
        }

        /// <summary>Only self takes part, so this is always the local camera's picture.</summary>
        public JCMediaDeviceVideoCanvas startVideo(JCMediaDeviceRenderMode renderMode, JCMediaChannelPictureSize pictureSize)
        {
            return _device.startCamera();
        }
    }

    public class JCMediaChannel
    {
        public class JoinParam
        {
            public int heartbeatTime;
            public int heartbeatTimeout;
            public JCMediaChannelMaxResolution maxResolution;
            public bool smooth;
        }

        public class ScreenShareParam
        {
            public int frameRate;
        }

        public class PropChangeParam
        {
        }

        private static int _channelCount;

        private readonly JCClient.JCClient _client;
        private readonly JCMediaChannelCallback _callback;
        private readonly JCMediaChannelParticipant _self;
        private readonly List<JCMediaChannelParticipant> _participants = new List<JCMediaChannelParticipant>();
        private string _channelId;
        private string _number;
        private long _startTime;
        private int _operationId;

        public bool volumeChangeNotify { get; set; }
        public string screenUserId { get; private set; }

        private JCMediaChannel(JCClient.JCClient client, JCMediaDevice.JCMediaDevice device, JCMediaChannelCallback callback)
        {
            _client = client;
            _callback = callback;
            _self = new JCMediaChannelParticipant(device, true);
            // Signing out drops this client from its channel.
            _client.loggedOut += () => leave();
        }

        public static JCMediaChannel create(JCClient.JCClient client, JCMediaDevice.JCMediaDevice device, JCMediaChannelCallback callback)
        {
            return new JCMediaChannel(client, device, callback);
        }

        public static void destroy()
        {
            // The in-process channel holds nothing to release.
        }

        /// <summary>Self, named after the client's current account.</summary>
        public JCMediaChannelParticipant selfParticipant
        {
            get
            {
                _self.userId = _client.userId;
                _self.displayName = _client.displayName;
                return _self;
            }
        }

        public bool uploadLocalAudio
        {
            get { return _self.audio; }
            set { setSelfMedia(value, _self.video); }
        }

        public bool uploadLocalVideo
        {
            get { return _self.video; }
            set { setSelfMedia(_self.audio, value); }
        }

        public bool enableUploadAudioStream(bool enable)
        {
            setSelfMedia(enable, _self.video);
            return true;
        }

        public bool enableUploadVideoStream(bool enable)
        {
            setSelfMedia(_self.audio, enable);
            return true;
        }

        private void setSelfMedia(bool audio, bool video)
        {
            if (_self.audio == audio && _self.video == video)
            {
                return;
            }
            _self.audio = audio;
            _self.video = video;
            if (_channelId != null)
            {
                _client.post(() => _callback.onParticipantUpdate(_self, new JCMediaChannelParticipant.ChangeParam()));
            }
        }

        /// <summary>Enters the channel with self as its only participant; false while in a channel.</summary>
        public bool join(string channelId, JoinParam joinParam)
        {
            Console.WriteLine($"JCMediaChannel join channelId = {channelId}");
            if (_channelId != null)
            {
                return false;
            }
            _channelId = channelId;
            _number = (++_channelCount).ToString();
            _startTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            _participants.Add(selfParticipant);
            _client.post(() => _callback.onJoin(true, JCMediaChannelReason.JCMediaChannelReasonSucceed, channelId));
            // Once in, the service reports self's audio and video as uploaded.
            _client.post(() => _callback.onParticipantUpdate(_self, new JCMediaChannelParticipant.ChangeParam()));
            return true;
        }

        public bool leave()
        {
            Console.WriteLine($"JCMediaChannel leave channelId = {_channelId}");
            if (_channelId == null)
            {
                return false;
            }
            string channelId = _channelId;
            _channelId = null;
            _participants.Clear();
            screenUserId = null;
            _client.post(() => _callback.onLeave(JCMediaChannelReason.JCMediaChannelReasonQuitChannel, channelId));
            return true;
        }

        /// <summary>Ends the channel for everyone: onStop, then the leave.</summary>
        public bool stop()
        {
            if (_channelId == null)
            {
                return false;
            }
            _client.post(() => _callback.onStop(true, JCMediaChannelReason.JCMediaChannelReasonSucceed));
            return leave();
        }

        public int query(string channelId)
        {
            int operationId = ++_operationId;
            JCMediaChannelQueryInfo info = new JCMediaChannelQueryInfo { channelId = channelId, participants = new List<string>() };
            if (channelId == _channelId)
            {
                info.participants = _participants.ConvertAll(p => p.userId);
                info.clientCount = _participants.Count;
                info.number = _number;
                info.startTime = _startTime;
            }
            _client.post(() => _callback.onQuery(operationId, true, JCMediaChannelReason.JCMediaChannelReasonSucceed, info));
            return operationId;
        }

        public List<JCMediaChannelParticipant> getParticipants()
        {
            return new List<JCMediaChannelParticipant>(_participants);
        }

        public JCMediaChannelParticipant getParticipant(string userId)
        {
            return _participants.Find(p => p.userId == userId);
        }

        public bool setCustomState(JCMediaChannelCustomState customState, JCMediaChannelParticipant participant)
        {
            participant.customState = customState;
            return true;
        }

        /// <summary>There are no peers to receive it; it counts as sent while in a channel.</summary>
        public bool sendMessage(string type, string content, string toUserId)
        {
            return _channelId != null;
        }

        /// <summary>Sharing makes self the screen user; the param's frame rate has no use here.</summary>
        public bool enableScreenOrWindowShare(bool enable, ScreenShareParam param)
        {
            if (enable && _channelId == null)
            {
                return false;
            }
            string userId = enable ? _self.userId : null;
            if (userId != screenUserId)
            {
                screenUserId = userId;
                _client.post(() => _callback.onMediaChannelPropertyChange(new PropChangeParam()));
            }
            return true;
        }

        public JCMediaDeviceVideoCanvas startScreenShareVideo(JCMediaDeviceRenderMode renderMode, JCMediaChannelPictureSize pictureSize)
        {
            return new JCMediaDeviceVideoCanvas($"屏幕共享 {screenUserId}", 1920, 1080);
        }
    }
}
