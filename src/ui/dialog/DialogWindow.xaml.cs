/*
 * Modal message box with one or two buttons, created only through the static Show overloads. Each
 * overload builds the window with optional ok and cancel callbacks, fills in the text, sets the
 * owner and blocks in ShowDialog until the window closes, then returns the closed window. A button
 * click runs the matching callback, if one was given, and then closes the dialog, so the callback
 * code runs while the dialog is still open.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace pc_obtetia_collaboration.ui.dialog {
    /// <summary>
    /// DialogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DialogWindow : Window {
        internal RoutedEventHandler onLoadedRoutedEventHandler => new RoutedEventHandler(LoadedRoutedEventHandler);
        internal RoutedEventHandler onUnloadedRoutedEventHandler => new RoutedEventHandler(UnloadedRoutedEventHandler);

        private readonly Action ok;
        private readonly Action cancel;

        /// <summary>
        /// Private, so instances come only from the Show overloads, which set the text and owner
        /// before showing.
        /// </summary>
        private DialogWindow(Action ok, Action cancel) {
            this.ok = ok;
            this.cancel = cancel;
            InitializeComponent();
            this.Loaded += onLoadedRoutedEventHandler;
            this.Unloaded += onUnloadedRoutedEventHandler;
        }

        private void LoadedRoutedEventHandler(object sender, RoutedEventArgs e) {
            Console.WriteLine("DialogWindow LoadedRoutedEventHandler");
        }

        private void UnloadedRoutedEventHandler(object sender, RoutedEventArgs e) {
            Console.WriteLine("DialogWindow UnloadedRoutedEventHandler");
        }

        private void initView(String content, String okText) {
            this.lblContent.Text = content;
            this.btnOk.Content = okText;
            // The one-button form collapses Cancel, leaving Ok as the only button.
            this.btnCancel.Visibility = Visibility.Collapsed;
        }

        private void initView(String content, String okText, String cancelText) {
            this.lblContent.Text = content;
            this.btnOk.Content = okText;
            this.btnCancel.Content = cancelText;
        }

        public static DialogWindow Show(Window owner, String content, String okText) {
            DialogWindow window = new DialogWindow(null, null);
            window.initView(content, okText);
            window.Owner = owner;
            // ShowDialog returns only after the window closes, so the caller's next statement runs
            // after the user's choice.
            window.ShowDialog();
            return window;
        }

        public static DialogWindow Show(Window owner, String content, String okText, Action ok) {
            DialogWindow window = new DialogWindow(ok, null);
            window.initView(content, okText);
            window.Owner = owner;
            window.ShowDialog();
            return window;
        }

        public static DialogWindow Show(Window owner, String content, String okText, String cancelText, Action ok, Action cancel) {
            DialogWindow window = new DialogWindow(ok, cancel);
            window.initView(content, okText, cancelText);
            window.Owner = owner;
            window.ShowDialog();
            return window;
        }

        /// <summary>
        /// Dispatches by the button's Name as set in the markup; a sender that is not a Button, or
        /// a button with any other name, is ignored.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e) {
            Button btn = sender as Button;
            if (btn != null) {
                switch (btn.Name) {
                    case "btnOk":
                        if (ok != null) {
                            ok();
                        }
                        this.Close();
                        break;
                    case "btnCancel":
                        if (cancel != null) {
                            cancel();
                        }
                        this.Close();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
