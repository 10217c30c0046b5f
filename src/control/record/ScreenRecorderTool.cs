/*
 * Records the primary screen into Motion-JPEG AVI files between the template's start and stop
 * times. A new file starts every PartMinutes minutes or once the current one passes the size
 * limit. StartRecording starts at most one worker thread. Release clears the running flag and
 * waits for that thread, which closes the open file in its finally block. Each pass captures one
 * JPEG and writes it as many times as the elapsed time calls for, then sleeps until the next frame
 * is due. AviFile writes placeholder sizes first, and Close fills them in after appending the
 * index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace pc_obtetia_collaboration.control.record
{
    /// <summary>
    /// 录屏工具：后台线程每秒截取主屏 FrameRate 次，写成 Motion-JPEG 的 AVI 文件（当前目录下的 Records 文件夹）
    /// </summary>
    public class ScreenRecorderTool
    {
        /// <summary>
        /// Used three ways: 1000000 / 5 = 200000 µs per frame in avih, the rate with scale 1 in
        /// strh, and 200 ms pacing in Record.
        /// </summary>
        private const int FrameRate = 5;
        // AVI 1.0 readers accept files up to 1 GB; the sizes in the file are 32-bit.
        private const long MaxFileSize = 1L << 30;
        /// <summary>
        /// Record reads the template on every pass, so its times are checked anew each loop.
        /// </summary>
        private readonly ScreenRecorderTemplate template;
        private Thread thread;
        /// <summary>
        /// Volatile, so the worker sees Release's write without taking the lock.
        /// </summary>
        private volatile bool running;

        public ScreenRecorderTool(ScreenRecorderTemplate template)
        {
            this.template = template;
        }

        public void StartRecording()
        {
            Console.WriteLine("ScreenRecorderTool StartRecording");
            // While a thread is alive, a second call returns at once. After Release, thread is
            // null, so a fresh thread starts.
            lock (this)
            {
                if (thread != null && thread.IsAlive)
                {
                    return;
                }
                // Set before Start, otherwise the new loop could see false and exit at once.
                running = true;
                thread = new Thread(Record) { IsBackground = true };
                thread.Start();
            }
        }

        /// <summary>
        /// 停止录制并写完当前文件
        /// </summary>
        public void Release()
        {
            Console.WriteLine("ScreenRecorderTool Release");
            Thread recording;
            lock (this)
            {
                running = false;
                recording = thread;
                thread = null;
            }
            // Joined after the lock is released. The worker finishes its current sleep of about
            // one frame interval, then closes the file before Join returns.
            recording?.Join();
        }

        private void Record()
        {
            AviFile avi = null;
            DateTime partStart = DateTime.MinValue;
            try
            {
                // Read once, because the AVI header fixes width and height for the whole file.
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                // If StopDateTime has already passed, the loop never runs and no file is created.
                while (running && DateTime.Now < template.StopDateTime)
                {
                    if (DateTime.Now < template.StartDateTime)
                    {
                        Thread.Sleep(1000 / FrameRate);
                        continue;
                    }
                    byte[] jpeg = Capture(bounds);
                    DateTime now = DateTime.Now;
                    // A PartMinutes of 0 or less makes this true on every pass, so each pass
                    // starts a new file.
                    if (avi == null || now >= partStart.AddMinutes(template.PartMinutes) || avi.Length > MaxFileSize)
                    {
                        avi?.Close();
                        string folder = Path.Combine(Directory.GetCurrentDirectory(), "Records");
                        Directory.CreateDirectory(folder);
                        string path = Path.Combine(folder, now.ToString("yyyyMMddHHmmss") + ".avi");
                        Console.WriteLine("ScreenRecorderTool 录制文件：" + path);
                        avi = new AviFile(path, bounds.Width, bounds.Height);
                        partStart = now;
                    }
                    // A slow capture repeats the frame, so the file plays in real time.
                    int due = (int)((now - partStart).TotalMilliseconds * FrameRate / 1000) + 1;
                    // Worked example: 650 ms after partStart, due = 650 * 5 / 1000 = 3.25,
                    // truncated to 3, plus 1, giving 4. Frames 0 to 3 exist afterwards, and the
                    // same JPEG fills any gap. On a file's first pass now equals partStart, so due
                    // is 1.
                    while (avi.Frames < due)
                    {
                        avi.AddFrame(jpeg);
                    }
                    TimeSpan wait = partStart.AddMilliseconds(due * 1000.0 / FrameRate) - DateTime.Now;
                    // Thread.Sleep rejects a negative TimeSpan, so a late pass sleeps zero.
                    Thread.Sleep(wait > TimeSpan.Zero ? wait : TimeSpan.Zero);
                }
            }
            catch (Exception e)
            {
                // Any capture or file error ends recording for good. Only this message reports it.
                Console.WriteLine("ScreenRecorderTool 录制失败：" + e.Message);
            }
            finally
            {
                // An exception here would end the whole program, as this is not the UI thread.
                try
                {
                    avi?.Close();
                }
                catch (IOException e)
                {
                    Console.WriteLine("ScreenRecorderTool 录制文件未写完：" + e.Message);
                }
            }
        }

        private static byte[] Capture(Rectangle bounds)
        {
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream stream = new MemoryStream())
            {
                // Copies the screen area at bounds.Location into the bitmap starting at its own
                // origin.
                graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// AVI 1.0 file with one MJPG video stream: RIFF 'AVI ' { LIST hdrl { avih, LIST strl { strh, strf } }, LIST movi { '00dc'… }, idx1 }.
        /// Counts and sizes are written as 0 and fixed up by Close.
        /// </summary>
        private class AviFile
        {
            private readonly BinaryWriter writer;
            /// <summary>
            /// Holds each frame's JPEG length in write order. Close uses the list to build idx1 and
            /// Frames counts it.
            /// </summary>
            private readonly List<int> sizes = new List<int>();
            /// <summary>
            /// Close writes this into both the avih and strh buffer-size fields.
            /// </summary>
            private int maxSize;

            public int Frames => sizes.Count;

            /// <summary>
            /// The write position, which equals the bytes written so far. Record compares it
            /// against the size limit.
            /// </summary>
            public long Length => writer.BaseStream.Position;

            public AviFile(string path, int width, int height)
            {
                writer = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write));
                // The header has fixed byte offsets: hdrl is 192 bytes, so the movi LIST's size
                // field falls at 216 and 'movi' at 220. Close relies on both.
                Write("RIFF", 0, "AVI ", "LIST", 192, "hdrl");
                // avih: µs per frame, max bytes/s, padding, flags (has index), frames @48, initial frames, streams, buffer size @60, width, height, reserved
                Write("avih", 56, 1000000 / FrameRate, 0, 0, 0x10, 0, 0, 1, 0, width, height, 0, 0, 0, 0);
                Write("LIST", 116, "strl");
                // strh: type, handler, flags, priority+language, initial frames, scale, rate, start, length @140, buffer size @144, quality, sample size, frame rect
                Write("strh", 56, "vids", "MJPG", 0, 0, 0, 1, FrameRate, 0, 0, 0, -1, 0, 0, width | height << 16);
                // strf: BITMAPINFOHEADER
                Write("strf", 40, 40, width, height, 1 | 24 << 16, "MJPG", width * height * 3, 0, 0, 0, 0);
                Write("LIST", 0, "movi");
            }

            public void AddFrame(byte[] jpeg)
            {
                Write("00dc", jpeg.Length);
                writer.Write(jpeg);
                // RIFF chunks are padded to an even length. The pad byte is left out of the chunk
                // size but counted in index offsets.
                if (jpeg.Length % 2 == 1)
                {
                    writer.Write((byte)0);
                }
                sizes.Add(jpeg.Length);
                maxSize = Math.Max(maxSize, jpeg.Length);
            }

            public void Close()
            {
                // A LIST size counts from its 'movi' fourcc at 220 up to the end of the frame
                // chunks.
                int moviSize = (int)writer.BaseStream.Position - 220;
                Write("idx1", sizes.Count * 16);
                // Index offsets are relative to 'movi'. For frames of 1001 and 2000 bytes, the
                // offsets are 4 and 4 + 8 + 1001 + 1 = 1014.
                int offset = 4;
                foreach (int size in sizes)
                {
                    // 0x10 flags each frame as a keyframe, since every JPEG decodes on its own.
                    Write("00dc", 0x10, offset, size);
                    offset += 8 + size + size % 2;
                }
                // The RIFF size excludes the 'RIFF' tag and the size field itself.
                int riffSize = (int)writer.BaseStream.Position - 8;
                // Each pair is a byte offset from the header layout and the value written over its
                // placeholder.
                foreach (var fix in new[] { new[] { 4, riffSize }, new[] { 48, Frames }, new[] { 60, maxSize }, new[] { 140, Frames }, new[] { 144, maxSize }, new[] { 216, moviSize } })
                {
                    writer.Seek(fix[0], SeekOrigin.Begin);
                    writer.Write(fix[1]);
                }
                writer.Close();
            }

            /// <summary>
            /// Each string becomes its ASCII bytes, and every other value is cast to int. Passing
            /// anything but a string or an int would throw InvalidCastException.
            /// </summary>
            private void Write(params object[] values)
            {
                foreach (object value in values)
                {
                    if (value is string fourcc)
                    {
                        writer.Write(Encoding.ASCII.GetBytes(fourcc));
                    }
                    else
                    {
                        // BinaryWriter writes the int as four little-endian bytes, the order RIFF
                        // uses.
                        writer.Write((int)value);
                    }
                }
            }
        }
    }
}
