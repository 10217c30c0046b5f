// Stand-in for the cloud video SDK's media device module. Instead of real hardware it offers one
// stand-in microphone, speaker and camera; the camera's video is a generated picture (a plain
// colour with the camera's name), audio output is silence and custom audio input is taken and dropped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JCSDK.JCMediaDevice
{
    public enum JCMediaDeviceRenderMode
    {
        HIDDEN
    }

    public enum JCMediaDeviceMirrorType
    {
        HORIZONTAL
    }

    public interface JCMediaDeviceCallback
    {
        void onCameraUpdate();
        void onRenderReceived(JCMediaDeviceVideoCanvas canvas);
        void onRenderStart(JCMediaDeviceVideoCanvas canvas);
    }

    public class JCMediaDeviceAudio
    {
        public string audioName { get; private set; }

        internal JCMediaDeviceAudio(string audioName)
        {
            this.audioName = audioName;
        }
    }

    public class JCMediaDeviceCamera
    {
        public string cameraName { get; private set; }

        internal JCMediaDeviceCamera(string cameraName)
        {
            this.cameraName = cameraName;
        }
    }

    public class JCMediaDeviceWindow
    {
        public long windowId { get; private set; }

        internal JCMediaDeviceWindow(long windowId)
        {
            this.windowId = windowId;
        }
    }

    /// <summary>
    /// A video view: videoView shows the picture, mirrored after videoMirror; snapshot writes the
    /// unmirrored picture as a PNG file.
    /// </summary>
    public class JCMediaDeviceVideoCanvas
    {
        private readonly Drawing _picture;
        private readonly DrawingGroup _view = new DrawingGroup();
        private readonly Rect _rect;

        public string videoSource { get; private set; }
        public ImageSource videoView { get; private set; }

        internal JCMediaDeviceVideoCanvas(string videoSource, int width, int height)
        {
            this.videoSource = videoSource;
            _rect = new Rect(0, 0, width, height);
            DrawingGroup picture = new DrawingGroup();
            using (DrawingContext dc = picture.Open())
            {
                dc.DrawRectangle(new SolidColorBrush(Color.FromRgb(0x2E, 0x4A, 0x6B)), null, _rect);
                FormattedText text = new FormattedText(videoSource, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface("Microsoft YaHei"), height / 12.0, Brushes.White, 1.0);
                dc.DrawText(text, new Point((width - text.Width) / 2, (height - text.Height) / 2));
            }
            picture.Freeze();
            _picture = picture;
            _view.Children.Add(_picture);
            videoView = new DrawingImage(_view);
        }

        public void videoMirror(JCMediaDeviceMirrorType type)
        {
            _view.Transform = new ScaleTransform(-1, 1, _rect.Width / 2, _rect.Height / 2);
        }

        public bool snapshot(int width, int height, string path)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.PushTransform(new ScaleTransform(width / _rect.Width, height / _rect.Height));
                dc.DrawDrawing(_picture);
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(path))
            {
                encoder.Save(stream);
            }
            return true;
        }
    }

    public class JCMediaDevice
    {
        public class AudioParam
        {
            public bool autoStartAudioInputDevice = true;
            public bool autoStartAudioOutputDevice = true;
        }

        private int _cameraWidth = 1280;
        private int _cameraHeight = 720;

        public List<JCMediaDeviceAudio> audioInputs { get; private set; }
        public List<JCMediaDeviceAudio> audioOutputs { get; private set; }
        public List<JCMediaDeviceCamera> cameras { get; private set; }
        public JCMediaDeviceAudio audioInput { get; set; }
        public JCMediaDeviceAudio audioOutput { get; set; }
        public JCMediaDeviceCamera defaultCamera { get; set; }
        public JCMediaDeviceWindow screenshareWindow { get; set; }
        public AudioParam audioParam { get; private set; }

        /// <summary>The camera in use: the one last selected as default.</summary>
        public JCMediaDeviceCamera camera
        {
            get { return defaultCamera; }
        }

        /// <summary>One entry, the primary screen.</summary>
        public List<JCMediaDeviceWindow> desktops
        {
            get { return new List<JCMediaDeviceWindow> { new JCMediaDeviceWindow(0) }; }
        }

        /// <summary>The windows this process has open, by handle.</summary>
        public List<JCMediaDeviceWindow> windows
        {
            get
            {
                return Application.Current.Windows.Cast<Window>()
                    .Select(w => new JCMediaDeviceWindow(new WindowInteropHelper(w).Handle.ToInt64()))
                    .ToList();
            }
        }

        private JCMediaDevice()
        {
            audioInputs = new List<JCMediaDeviceAudio> { new JCMediaDeviceAudio("麦克风（模拟）") };
            audioOutputs = new List<JCMediaDeviceAudio> { new JCMediaDeviceAudio("扬声器（模拟）") };
            cameras = new List<JCMediaDeviceCamera> { new JCMediaDeviceCamera("摄像头（模拟）") };
            audioInput = audioInputs[0];
            audioOutput = audioOutputs[0];
            defaultCamera = cameras[0];
            audioParam = new AudioParam();
        }

        public static JCMediaDevice create(JCClient.JCClient client, JCMediaDeviceCallback callback)
        {
            return new JCMediaDevice();
        }

        public static void destroy()
        {
            // The stand-in devices hold nothing to release.
        }

        /// <summary>Only the size is kept; the generated picture has no frame rate.</summary>
        public bool setCameraProperty(int width, int height, int frameRate)
        {
            _cameraWidth = width;
            _cameraHeight = height;
            return true;
        }

        /// <summary>Nobody sends audio, so the speaker gets silence.</summary>
        public bool getAudioOutputData(int sampleRate, int channels, byte[] buffer, int size)
        {
            Array.Clear(buffer, 0, size);
            return true;
        }

        /// <summary>Nobody is there to hear it; the data is taken and dropped.</summary>
        public bool inputCustomAudioData(int sampleRate, int channels, byte[] buffer, int size, int playDelay, int recDelay, int clockDrift)
        {
            return true;
        }

        internal JCMediaDeviceVideoCanvas startCamera()
        {
            return new JCMediaDeviceVideoCanvas(camera.cameraName, _cameraWidth, _cameraHeight);
        }
    }
}
