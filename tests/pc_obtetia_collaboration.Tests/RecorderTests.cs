/*
 * These tests run ScreenRecorderTool briefly and check its output by reading the raw AVI bytes.
 * Inside its time window the recorder must leave exactly one Motion JPEG AVI, and outside the
 * window it must leave nothing. Each test gets its own temp folder, which the constructor makes
 * current because the tests look for output in a Records folder under it. Dispose restores the old
 * directory and deletes the folder.
 */
using pc_obtetia_collaboration.control.record;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace pc_obtetia_collaboration.Tests
{
    public class RecorderTests : IDisposable
    {
        private readonly string oldDirectory = Directory.GetCurrentDirectory();
        private readonly string records;

        public RecorderTests()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Directory.SetCurrentDirectory(folder);
            records = Path.Combine(folder, "Records");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(Path.GetDirectoryName(records), true);
        }

        /// <summary>
        /// The window starts fromHours from now and lasts one hour. At -0.5 now falls inside it,
        /// while -2 and 1 put it an hour behind or ahead. StartRecording is called twice so the
        /// single-file check also covers a repeated start.
        /// </summary>
        private static ScreenRecorderTool Record(double fromHours, int milliseconds)
        {
            var tool = new ScreenRecorderTool(new ScreenRecorderTemplate { StartDateTime = DateTime.Now.AddHours(fromHours), StopDateTime = DateTime.Now.AddHours(fromHours + 1), PartMinutes = 10 });
            tool.StartRecording();
            tool.StartRecording();
            Thread.Sleep(milliseconds);
            tool.Release();
            return tool;
        }

        [Fact]
        public void RecordingIsOneValidMotionJpegAvi()
        {
            Record(-0.5, 1500);

            byte[] avi = File.ReadAllBytes(Assert.Single(Directory.GetFiles(records, "*.avi")));
            string FourCC(int offset) => Encoding.ASCII.GetString(avi, offset, 4);
            Assert.Equal("RIFF", FourCC(0));
            Assert.Equal("AVI ", FourCC(8));
            // The RIFF size field counts every byte after its own eight.
            Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
            // Walks the top-level chunks; they must end exactly at the end of the file.
            var chunks = new Dictionary<string, int>();
            int at = 12;
            while (at < avi.Length)
            {
                int size = BitConverter.ToInt32(avi, at + 4);
                chunks[FourCC(at) == "LIST" ? FourCC(at + 8) : FourCC(at)] = at;
                // Chunk bodies are padded to an even length.
                at += 8 + size + size % 2;
            }
            Assert.Equal(avi.Length, at);
            Assert.Equal(new[] { "hdrl", "movi", "idx1" }, chunks.Keys);

            // What a player reads: an MJPG video stream at 5 frames a second, as long as its index.
            Assert.Equal(new[] { "strh", "vids", "MJPG", "strf", "MJPG" }, new[] { FourCC(100), FourCC(108), FourCC(112), FourCC(164), FourCC(188) });
            Assert.Equal(200000, BitConverter.ToInt32(avi, 32));
            // Rate over scale must be five, which matches the 200000 microseconds a frame in the
            // main header.
            Assert.Equal(1000000L * BitConverter.ToInt32(avi, 128), 200000L * BitConverter.ToInt32(avi, 132));
            int frames = BitConverter.ToInt32(avi, 48);
            // 1.5 s at 5 frames a second is 7.5 frames, so the range leaves slack for timing.
            Assert.InRange(frames, 1, 10);
            Assert.Equal(frames, BitConverter.ToInt32(avi, 140));
            Assert.Equal(frames, BitConverter.ToInt32(avi, chunks["idx1"] + 4) / 16);
            for (int entry = chunks["idx1"] + 8; entry < avi.Length; entry += 16)
            {
                // Index offsets count from the movi type code, which sits eight bytes into the
                // list.
                int chunk = chunks["movi"] + 8 + BitConverter.ToInt32(avi, entry + 8);
                Assert.Equal("00dc", FourCC(chunk));
                Assert.Equal(BitConverter.ToInt32(avi, entry + 12), BitConverter.ToInt32(avi, chunk + 4));
            }
            // The first frame chunk follows the movi type code, and its JPEG must decode to the
            // width given in the main header.
            int frame = chunks["movi"] + 12;
            using (Image image = Image.FromStream(new MemoryStream(avi, frame + 8, BitConverter.ToInt32(avi, frame + 4))))
            {
                Assert.Equal(BitConverter.ToInt32(avi, 64), image.Width);
            }
        }

        [Theory]
        [InlineData(-2)]
        [InlineData(1)]
        public void NothingIsRecordedOutsideTheTimeWindow(double fromHours)
        {
            Record(fromHours, 500);

            Assert.False(Directory.Exists(records) && Directory.GetFiles(records).Length > 0);
        }
    }
}
