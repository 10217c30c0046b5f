/*
 * Settings page for recording, camera resolution, and the microphone, speaker and camera used by
 * the shared JCManager's mediaDevice. On load it restores the recorder toggle and resolution from
 * user settings, fills each device combo box from the devices the SDK reports, and reselects the
 * saved device by name. It then pushes the chosen values into mediaDevice. Later changes in the
 * combo boxes or the toggle write straight to Properties.Settings and call Save, and the reset
 * buttons re-enumerate one device list at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace pc_obtetia_collaboration
{
    /// <summary>
    /// Page4.xaml 的交互逻辑
    /// </summary>
    public partial class Page4 : Page
    {
        public Page4()
        {
            InitializeComponent();
            // The handlers come from properties that build a new delegate on each get; delegates
            // compare by target and method, so removing through them still matches.
            Loaded += onLoadedRoutedEventHandler;
            Unloaded += onUnloadedRoutedEventHandler;
        }


        internal RoutedEventHandler onLoadedRoutedEventHandler
        {
            get
            {
                return new RoutedEventHandler(LoadedRoutedEventHandler);
            }
        }


        internal RoutedEventHandler onUnloadedRoutedEventHandler
        {
            get
            {
                return new RoutedEventHandler(UnloadedRoutedEventHandler);
            }
        }


        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Page4 LoadedRoutedEventHandler");
            InitializeDelegate(false);
            InitializeDelegate(true);
            // setConfig runs last because it reads the selections that the init methods before it
            // leave in the combo boxes.
            initRecorder();
            initResolutionRatio();
            initMics();
            initAudioOutputs();
            initCameras();
            setConfig();


        }

        

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("page4 UnloadedRoutedEventHandler");
            InitializeDelegate(false);

        }

        /// <summary>
        /// Empty body: Loaded calls it with false then true and Unloaded with false, so these calls
        /// leave the page unchanged.
        /// </summary>
        public void InitializeDelegate(bool init)
        {
        }

        private void setConfig()
        {
            // Same index mapping as ComboBox_SelectionChanged: 0 gives 1920x1080, 1 gives 1280x720
            // and 2 gives 480x360, all with 15 as the third argument. Any other stored index
            // leaves the camera property untouched.
            switch (Properties.Settings.Default.DefaultResolutionRatio)
            {
                case 0:
                    {
                        JCSample.JCWrapper.JCManager.Shared().mediaDevice.setCameraProperty(1920, 1080, 15);
                    }
                    break;
                case 1:
                    {
                        JCSample.JCWrapper.JCManager.Shared().mediaDevice.setCameraProperty(1280, 720, 15);
                    }
                    break;
                case 2:
                    {
                        JCSample.JCWrapper.JCManager.Shared().mediaDevice.setCameraProperty(480, 360, 15);
                    }
                    break;

                default:
                    {

                    }
                    break;


            }

            // The combo boxes hold ComboBoxItem objects and set no value path, so SelectedValue is
            // the selected item itself and its Tag is the SDK device. With nothing selected, the
            // null-conditional yields null and the device is left as it is.
            var comboBoxItem = (ComboBoxItem)cbAudioInputs.SelectedValue;
            var jcMediaDeviceAudio = comboBoxItem?.Tag as JCSDK.JCMediaDevice.JCMediaDeviceAudio;
            if (jcMediaDeviceAudio != null)
            {
                JCSample.JCWrapper.JCManager.Shared().mediaDevice.audioInput = jcMediaDeviceAudio;
            }


            var comboBoxItemAudio = (ComboBoxItem)cbAudioOutputs.SelectedValue;
            var jcMediaDeviceAudioOutput = comboBoxItemAudio?.Tag as JCSDK.JCMediaDevice.JCMediaDeviceAudio;
            if (jcMediaDeviceAudioOutput != null)
            {
                JCSample.JCWrapper.JCManager.Shared().mediaDevice.audioOutput = jcMediaDeviceAudioOutput;
            }

            // Same null handling as for the audio devices, written out with an explicit check.
            var comboBoxItemCameras = (ComboBoxItem)cbCameras.SelectedValue;
            if (comboBoxItemCameras != null)
            {
                var jcMediaDeviceCamera = comboBoxItemCameras.Tag as JCSDK.JCMediaDevice.JCMediaDeviceCamera;
                if (jcMediaDeviceCamera != null)
                {
                    JCSample.JCWrapper.JCManager.Shared().mediaDevice.defaultCamera = jcMediaDeviceCamera;
                }
            }


        }

        private void initRecorder()
        {
           tbRecorder.IsChecked = Properties.Settings.Default.IfRecorder;
        }

        private void initResolutionRatio()
        {
          
            // The saved index is used directly as the item position, so it must match the order of
            // this combo box's items: 1920x1080, 1280x720, 480x360 by the mapping in setConfig.
            cbResolutionRatio.SelectedIndex =  Properties.Settings.Default.DefaultResolutionRatio;
           


        }

        private void initMics()
        {
            // Clearing first lets the reset button call this again without duplicate entries. Each
            // item shows the device name and carries the device object in Tag for later use.
            cbAudioInputs.Items.Clear();
            foreach (var jcMediaDeviceAudio in JCSample.JCWrapper.JCManager.Shared().mediaDevice.audioInputs)
            {
                var comboBoxItem = new ComboBoxItem { Content = jcMediaDeviceAudio.audioName, Tag= jcMediaDeviceAudio };
                cbAudioInputs.Items.Add(comboBoxItem);
            }
            cbAudioInputs.Items.Refresh();
            var defaultMic = Properties.Settings.Default.DefaultAudioInput;
            // Matching is by displayed name against the saved DefaultAudioInput string, so a
            // device that was renamed or unplugged is not found.
            for (var j = 0; j < cbAudioInputs.Items.Count; j++)
            {
                if (Equals(((ComboBoxItem)cbAudioInputs.Items[j]).Content, defaultMic))
                {
                    cbAudioInputs.SelectedIndex = j;
                    break;
                }
            }
            // Text stays empty when no item matched, so the first device is chosen instead. For
            // example, a saved name of USB Mic with devices Array Mic and Headset selects Array
            // Mic.
            if (cbAudioInputs.Text.Equals(""))
            {
                cbAudioInputs.SelectedIndex = 0;
            }
        }

        private void initAudioOutputs()
        {
            // Same fill, match-by-name and first-item fallback as initMics, using audioOutputs and
            // the DefaultAudioOutput setting.
            cbAudioOutputs.Items.Clear();
            foreach (var jcMediaDeviceAudio in JCSample.JCWrapper.JCManager.Shared().mediaDevice.audioOutputs)
            {
                var comboBoxItem = new ComboBoxItem { Content = jcMediaDeviceAudio.audioName, Tag = jcMediaDeviceAudio };
                cbAudioOutputs.Items.Add(comboBoxItem);
            }
            cbAudioOutputs.Items.Refresh();
            var defaultSpeaker = Properties.Settings.Default.DefaultAudioOutput;

            for (var j = 0; j < cbAudioOutputs.Items.Count; j++)
            {
                if (Equals(((ComboBoxItem)cbAudioOutputs.Items[j]).Content, defaultSpeaker))
                {
                    cbAudioOutputs.SelectedIndex = j;
                    break;
                }
            }
            if (cbAudioOutputs.Text.Equals(""))
            {
                cbAudioOutputs.SelectedIndex = 0;
            }
        }

        private void initCameras()
        {
            // Same pattern again for cameras, matching cameraName against the DefaultCamera
            // setting.
            cbCameras.Items.Clear();
            foreach (var jcMediaDeviceCamera in JCSample.JCWrapper.JCManager.Shared().mediaDevice.cameras)
            {
                var comboBoxItem = new ComboBoxItem { Content = jcMediaDeviceCamera.cameraName,Tag = jcMediaDeviceCamera };
                cbCameras.Items.Add(comboBoxItem);
            }
            cbCameras.Items.Refresh();

            var defaultCamera = Properties.Settings.Default.DefaultCamera;
            for (var j = 0; j < cbCameras.Items.Count; j++)
            {
                if (Equals(((ComboBoxItem)cbCameras.Items[j]).Content, defaultCamera))
                {
                    cbCameras.SelectedIndex = j;
                    break;
                }
            }
            if (cbCameras.Text.Equals(""))
            {
                cbCameras.SelectedIndex = 0;
            }
        }


        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // IsInitialized is false while InitializeComponent is still building the page, when
            // selection events from the markup can arrive before the named controls and settings
            // should be touched.
            if (!IsInitialized)
                return;

            var comboBox = (ComboBox)sender;
            // One handler serves several combo boxes, told apart by their names. An unknown name
            // changes nothing but still reaches the Save call at the end.
            switch (comboBox.Name)
            {
                case "cbResolutionRatio":
                    {
                        // The new index is stored first and then applied with the same three-way
                        // mapping as setConfig.
                        Properties.Settings.Default.DefaultResolutionRatio = comboBox.SelectedIndex;
                        switch (comboBox.SelectedIndex)
                        {
                            case 0:
                                {
                                    JCSample.JCWrapper.JCManager.Shared().mediaDevice.setCameraProperty(1920, 1080, 15);
                                }
                                break;
                            case 1:
                                {
                                    JCSample.JCWrapper.JCManager.Shared().mediaDevice.setCameraProperty(1280, 720, 15);
                                }
                                break;
                            case 2:
                                {
                                    JCSample.JCWrapper.JCManager.Shared().mediaDevice.setCameraProperty(480, 360, 15);
                                }
                                break;

                            default:
                                {

                                }
                                break;


                        }

                    }
                    break;

                case "cbAudioInputs":
                    {
                        // The pattern match skips the case where SelectedValue is null, for
                        // example while Items.Clear in initMics empties the list, so no empty name
                        // is stored then.
                        if (comboBox.SelectedValue is ComboBoxItem comboBoxItemMic)
                        {
                            // The stored name is the item's Content, the same text initMics
                            // compares against on the next load.
                            var defaultMic = comboBoxItemMic.Content.ToString();
                            Properties.Settings.Default.DefaultAudioInput = defaultMic;
                            var jCMediaDeviceAudio = comboBoxItemMic.Tag as JCSDK.JCMediaDevice.JCMediaDeviceAudio;
                            if (jCMediaDeviceAudio != null)
                            {
                                JCSample.JCWrapper.JCManager.Shared().mediaDevice.audioInput = jCMediaDeviceAudio;
                            }
                        }

                    }
                    break;
                case "cbAudioOutputs":
                    {
                        if (comboBox.SelectedValue is ComboBoxItem comboBoxItemAudio)
                        {
                            var defaultAudioOutput = comboBoxItemAudio.Content.ToString();
                            Properties.Settings.Default.DefaultAudioOutput = defaultAudioOutput;
                            var jCMediaDeviceAudio = comboBoxItemAudio.Tag as JCSDK.JCMediaDevice.JCMediaDeviceAudio;
                            if (jCMediaDeviceAudio != null)
                            {
                                JCSample.JCWrapper.JCManager.Shared().mediaDevice.audioOutput = jCMediaDeviceAudio;
                            }
                        }
                    }
                    break;
                case "cbCameras":
                    {
                        if (comboBox.SelectedValue is ComboBoxItem comboBoxItemCameras)
                        {
                            var defaultCamera = comboBoxItemCameras.Content.ToString();
                            Properties.Settings.Default.DefaultCamera = defaultCamera;
                            var jCMediaDeviceCamera = comboBoxItemCameras.Tag as JCSDK.JCMediaDevice.JCMediaDeviceCamera;
                            if (jCMediaDeviceCamera != null)
                            {
                                JCSample.JCWrapper.JCManager.Shared().mediaDevice.defaultCamera = jCMediaDeviceCamera;
                            }
                        }
                    }
                    break;

                default:
                    {

                    }
                    break;

            }
            // Every branch, including the no-op ones, ends with this single Save, so chosen values
            // persist across restarts.
            Properties.Settings.Default.Save();

        }

        /// <summary>
        /// Each reset button re-reads one device list from mediaDevice and reselects the saved
        /// device, which picks up devices that appeared after the page loaded.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = ((Button)sender);
            switch (btn.Name)
            {
                case "btnMicsReset":
                    {
                        initMics();
                    }
                    break;
                case "btnAudioOutputReset":
                    {
                        initAudioOutputs();
                    }
                    break;
                case "btnCamerasReset":
                    {

                        initCameras();
                    }
                    break;
                    

                default:
                    {

                    }
                    break;

            }


        }

        private void tbRecorder_Checked(object sender, RoutedEventArgs e)
        {
            var tb = (ToggleButton)sender;
            // The toggle's state is stored in IfRecorder and saved immediately, so initRecorder
            // shows it on the next load.
            Properties.Settings.Default.IfRecorder = (bool)tb.IsChecked;
            Properties.Settings.Default.Save();
        }
    }
}
