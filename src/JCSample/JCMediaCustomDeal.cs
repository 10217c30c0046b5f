/*
 * Feeds a PCM file to the SDK as custom input audio and plays the SDK's output audio through
 * Player, using two background threads, but only for a direction whose auto-start device flag in
 * the shared manager's audio parameters is off. Events from the shared JCManager drive it: call
 * updates and channel joins start the threads, while call removal, leaving and conference stop end
 * them. Each direction keeps a run flag and a thread field, and a worker loops only while its flag
 * is set and it is still the thread in the field. Stopping clears both, so a later start makes a
 * fresh thread. Call destroy to stop both workers and drop the event subscriptions.
 */
using PcmPlay;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace JCSample
{
    public class JCMediaCustomDeal
    {
        /// <summary>
        /// The input worker compares itself with this field on every pass to know it still owns
        /// input; stopInput clears it.
        /// </summary>
        private Thread _inputThread;
        /// <summary>
        /// Read by the input worker's loop condition; startInput also uses it to ignore repeated
        /// starts.
        /// </summary>
        private bool _inputThreadRun;
        private Thread _outputThread;
        private bool _outputThreadRun;

        public JCMediaCustomDeal()
        {
            // Subscribing through the process-wide manager keeps this instance reachable from it
            // until destroy removes the handlers.
            JCWrapper.JCManager.Shared().dgOnCallItemUpdate += new JCWrapper.JCManager.DgOnCallItemUpdate(this.onCallItemUpdate);
            JCWrapper.JCManager.Shared().dgOnCallItemRemove += new JCWrapper.JCManager.DgOnCallItemRemove(this.onCallItemRemove);
            JCWrapper.JCManager.Shared().dgOnJoin += new JCWrapper.JCManager.DgOnJoin(this.onJoin);
            JCWrapper.JCManager.Shared().dgOnLeave += new JCWrapper.JCManager.DgOnLeave(this.onLeave);
            JCWrapper.JCManager.Shared().dgOnStopConf += new JCWrapper.JCManager.DgOnStopConf(this.onStopConf);
        }

        public void destroy()
        {
            this.stopInput();
            this.stopOutput();
            // A new delegate built from the same target and method compares equal, so -= removes
            // the handler added in the constructor.
            JCWrapper.JCManager.Shared().dgOnCallItemUpdate -= new JCWrapper.JCManager.DgOnCallItemUpdate(this.onCallItemUpdate);
            JCWrapper.JCManager.Shared().dgOnCallItemRemove -= new JCWrapper.JCManager.DgOnCallItemRemove(this.onCallItemRemove);
            JCWrapper.JCManager.Shared().dgOnJoin -= new JCWrapper.JCManager.DgOnJoin(this.onJoin);
            JCWrapper.JCManager.Shared().dgOnLeave -= new JCWrapper.JCManager.DgOnLeave(this.onLeave);
            JCWrapper.JCManager.Shared().dgOnStopConf -= new JCWrapper.JCManager.DgOnStopConf(this.onStopConf);
        }

        private void onCallItemUpdate(JCSDK.JCCall.JCCallItem item, JCSDK.JCCall.JCCallItem.ChangeParam changeParam)
        {
            // Input needs an active call already in the established state, so updates during setup
            // start only output; a later update after the call is established starts input, and
            // repeated updates are ignored through startInput's run flag.
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioInputDevice && (JCWrapper.JCManager.Shared().call.getActiveCallItem() != null) && (JCWrapper.JCManager.Shared().call.getActiveCallItem().state == JCSDK.JCCall.JCCallState.kJCCallStateEstablished))
            {
                this.startInput();
            }
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioOutputDevice)
            {
                this.startOutput();
            }
        }

        private void onCallItemRemove(JCSDK.JCCall.JCCallItem item, JCSDK.JCCall.JCCallReason reason)
        {
            // The stops use the same flags as the starts, so a direction is only stopped when this
            // class would have started it.
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioInputDevice)
            {
                this.stopInput();
            }
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioOutputDevice)
            {
                this.stopOutput();
            }
        }

        private void onJoin(bool result, JCSDK.JCMediaChannel.JCMediaChannelReason reason, string channelId)
        {
            // Both directions start here without looking at the join result.
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioInputDevice)
            {
                this.startInput();
            }
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioOutputDevice)
            {
                this.startOutput();
            }
        }

        private void onLeave(JCSDK.JCMediaChannel.JCMediaChannelReason reason, string channelId)
        {
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioInputDevice)
            {
                this.stopInput();
            }
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioOutputDevice)
            {
                this.stopOutput();
            }
        }

        private void onStopConf(bool result, JCSDK.JCMediaChannel.JCMediaChannelReason reason)
        {
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioInputDevice)
            {
                this.stopInput();
            }
            if (!JCWrapper.JCManager.Shared().mediaDevice.audioParam.autoStartAudioOutputDevice)
            {
                this.stopOutput();
            }
        }

        /// <summary>
        /// Loops the file as outgoing audio in 32768-byte chunks, one every 1000 ms, until
        /// stopInput clears the flag or a newer input thread takes over. A file shorter than 32768
        /// bytes has no whole chunk, and nothing is sent.
        /// Example: a 100000-byte file gives chunkCount = 3, sends chunks 0, 1, 2, 0, … and never sends
        /// its last 1696 bytes.
        /// </summary>
        private void runAudioInput()
        {
            byte[] fileData = this.GetFileData("customAudio.pcm");
            int chunkSize = 32768;
            int chunkCount = fileData.Length / chunkSize;
            // Keeping chunkCount > 0 in the condition ends the loop at once for a short file and
            // keeps the modulo from dividing by zero.
            for (int i = 0; this._inputThreadRun && this._inputThread == Thread.CurrentThread && chunkCount > 0; i = (i + 1) % chunkCount)
            {
                byte[] chunk = new byte[chunkSize];
                // Example: with i = 2 the copy starts at byte 65536 and takes bytes 65536 to
                // 98303.
                Array.Copy(fileData, i * chunkSize, chunk, 0, chunkSize);
                JCWrapper.JCManager.Shared().mediaDevice.inputCustomAudioData(16000, 1, chunk, chunkSize, 0, 0, 0);
                Thread.Sleep(1000);
            }
        }

        private void runAudioOutput()
        {
            // Player is started on this worker thread before the first PutData.
            Player.Start();
            // There is no sleep, so the loop runs as fast as getAudioOutputData and PutData
            // return.
            while (this._outputThreadRun && this._outputThread == Thread.CurrentThread)
            {
                byte[] audioData = new byte[1024];
                JCWrapper.JCManager.Shared().mediaDevice.getAudioOutputData(16000, 1, audioData, 1024);
                // Pinned, so the address stays valid while Player copies from it.
                GCHandle handle = GCHandle.Alloc(audioData, GCHandleType.Pinned);
                Player.PutData(handle.AddrOfPinnedObject(), 1024);
                handle.Free();
            }
            // A newer output thread that has taken over keeps the player.
            if (this._outputThread == null)
            {
                Player.Stop();
            }
        }

        private byte[] GetFileData(string fileUrl)
        {
            byte[] buffer;
            // The constructor is outside the try, so a missing or unreadable file throws to the
            // caller; the relative path is resolved against the process's current directory.
            FileStream stream = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            try
            {
                buffer = new byte[stream.Length];
                // Reads the whole file with a single Read call into a buffer sized to the stream
                // length; an exception here makes the method return null.
                stream.Read(buffer, 0, (int)stream.Length);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return buffer;
        }

        private void startInput()
        {
            if (!this._inputThreadRun)
            {
                if (this._inputThread == null)
                {
                    // A thread is only created when none is recorded; after a stop the field is
                    // null, so each restart gets a new thread, as a Thread can be started only
                    // once.
                    this._inputThread = new Thread(new ThreadStart(this.runAudioInput));
                }
                // The flag and the field are both set before Start, so the worker's first loop
                // check already finds it is the owner.
                this._inputThreadRun = true;
                this._inputThread.Start();
            }
        }

        private void startOutput()
        {
            if (!this._outputThreadRun)
            {
                if (this._outputThread == null)
                {
                    // Uses the same ownership scheme as startInput.
                    this._outputThread = new Thread(new ThreadStart(this.runAudioOutput));
                }
                this._outputThreadRun = true;
                this._outputThread.Start();
            }
        }

        /// <summary>
        /// Only clears the flag and does not wait. The loop exits at its next check, which can take
        /// up to one 1000 ms sleep; a start before then runs a new thread, and the old one ends.
        /// </summary>
        private void stopInput()
        {
            if (this._inputThreadRun)
            {
                this._inputThreadRun = false;
                this._inputThread = null;
            }
        }

        private void stopOutput()
        {
            if (this._outputThreadRun)
            {
                this._outputThreadRun = false;
                // Clearing the field ends the worker's ownership check and, unless a new start
                // fills it first, makes the worker call Player.Stop on exit.
                this._outputThread = null;
            }
        }
    }
}
