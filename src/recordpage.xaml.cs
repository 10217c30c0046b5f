/*
 * Lists the .avi recordings in a Records folder under the current working directory and opens one
 * for playback. The folder is created if it is missing and is re-read on every Loaded event. A
 * play button in a row resolves that row's RecordItem and opens a RecordPlayWindow on the file's
 * path.
 */
using pc_obtetia_collaboration.model;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// recordpage.xaml 的交互逻辑
    /// </summary>
    public partial class Page2 : Page
    {
        private readonly ObservableCollection<RecordItem> items = new ObservableCollection<RecordItem>();

        internal RoutedEventHandler onLoadedRoutedEventHandler => LoadedRoutedEventHandler;
        internal RoutedEventHandler onUnloadedRoutedEventHandler => UnloadedRoutedEventHandler;

        public Page2()
        {
            InitializeComponent();
            Loaded += onLoadedRoutedEventHandler;
            Unloaded += onUnloadedRoutedEventHandler;
        }

        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Page2 LoadedRoutedEventHandler");
            InitializeDelegate(false);
            InitializeDelegate(true);
            InitData();
        }

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("page2 UnloadedRoutedEventHandler");
            InitializeDelegate(false);
        }

        public void InitializeDelegate(bool init)
        {
        }

        private void InitData()
        {
            items.Clear();
            // The path comes from the process's current directory, not from the executable's
            // folder.
            DirectoryInfo root = new DirectoryInfo(string.Format("{0}\\Records\\", Directory.GetCurrentDirectory()));
            if (!root.Exists)
            {
                root.Create();
            }
            FileInfo[] files = root.GetFiles("*.avi");
            for (int i = 0, l = files == null ? 0 : files.Length; i < l; i++)
            {
                FileInfo item = files[i];
                // Names longer than 23 characters are cut for display. For example, a 30-character
                // name shows as its first 23 characters plus "..." (26 characters). The full name
                // is passed separately.
                var fileName = item.Name.Length > 23 ? item.Name.Substring(0, 23) + "..." : item.Name;
                RecordItem recordItem = new RecordItem(i, fileName, item.Name, "", "");
                items.Add(recordItem);
            }
            lbxRecords.ItemsSource = items;
        }

        private void btnPlayRecord_Click(object sender, RoutedEventArgs e)
        {
            // Walks from the clicked button up to its ListBoxItem to get the row's RecordItem. Its
            // FileName is then appended to the same Records path that InitData reads.
            RecordItem recordItem = (lbxRecords.ContainerFromElement((Button)sender) as ListBoxItem).Content as RecordItem;
            RecordPlayWindow recordPlayWindow = new RecordPlayWindow(string.Format("{0}\\Records\\", Directory.GetCurrentDirectory()) + recordItem.FileName);
            recordPlayWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            recordPlayWindow.Show();
        }
    }
}
