// Stand-in for the PCM player library: plays 16 kHz mono 16-bit PCM handed over in blocks, through
// NAudio's WaveOutEvent.
using NAudio.Wave;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace PcmPlay
{
    public static class Player
    {
        private static WaveOutEvent waveOut;
        private static BufferedWaveProvider buffer;

        public static void Start()
        {
            Console.WriteLine("Player Start");
            Stop();
            buffer = new BufferedWaveProvider(new WaveFormat(16000, 16, 1)) { DiscardOnBufferOverflow = true };
            waveOut = new WaveOutEvent();
            waveOut.Init(buffer);
            waveOut.Play();
        }

        /// <summary>
        /// Copies length bytes from data into the queue. While more than 200 ms is queued and
        /// playing, it waits, so a caller that pushes in a loop is paced by playback. Does nothing
        /// when not started.
        /// </summary>
        public static void PutData(IntPtr data, int length)
        {
            BufferedWaveProvider target = buffer;
            if (target == null)
            {
                return;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(data, bytes, 0, length);
            while (target == buffer && target.BufferedDuration.TotalMilliseconds > 200 && waveOut?.PlaybackState == PlaybackState.Playing)
            {
                Thread.Sleep(10);
            }
            target.AddSamples(bytes, 0, length);
        }

        public static void Stop()
        {
            waveOut?.Dispose();
            waveOut = null;
            buffer = null;
        }
    }
}
