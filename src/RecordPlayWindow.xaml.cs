/*
 * Plays a recorded media file in its own centered window, titled with the file path. The
 * constructor starts playback, but MediaOpened then pauses it and shows the play button. Clicking
 * the button hides it and replays from the start, and MediaEnded shows it again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// RecordPlayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RecordPlayWindow : Window
    {
        string filePath;
        public RecordPlayWindow(string filePath)
        {
            this.filePath = filePath;
            this.Title = filePath;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            Play();
        }

        private void Play()
        {

            // new Uri needs an absolute path or URI; a relative path throws UriFormatException.
            mediaElement.Source = new Uri(this.filePath);
            // The same Source does not reload the file, so a replay starts from the beginning here.
            mediaElement.Position = TimeSpan.Zero;
            mediaElement.Play();
            // MediaElement volume ranges from 0 to 1, so this sets full volume.
            mediaElement.Volume = 1;
        }

        private void btnPlayRecord_Click(object sender, RoutedEventArgs e)
        {
            btnPlayRecord.Visibility = Visibility.Hidden;
            this.Play();
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            btnPlayRecord.Visibility = Visibility.Visible;
        }

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            btnPlayRecord.Visibility = Visibility.Visible;
            mediaElement.Pause();
        }
    }
}
