// Stand-in for the doodle board plugin's entry point: a borderless transparent window with an
// InkCanvas to draw on and a small tool bar (clean, close).
using DoodlePlugin.Service;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DoodlePlugin
{
    public static class Entrance
    {
        private static Window window;
        private static InkCanvas inkCanvas;
        private static StackPanel toolBar;
        private static DoodleCallback callback;
        private static string userId;
        private static Point toolTopLeft;

        /// <summary>
        /// Opens the board, or shows again the one that is open. The latest callback and userId
        /// are the ones used from then on.
        /// </summary>
        public static void Show(string userId, DoodleCallback callback)
        {
            Console.WriteLine($"Entrance Show: userId = {userId}");
            Entrance.userId = userId;
            Entrance.callback = callback;
            if (window == null)
            {
                // A nearly transparent background, so the canvas takes the mouse.
                inkCanvas = new InkCanvas { Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255)) };
                inkCanvas.DefaultDrawingAttributes.Color = Colors.Red;
                inkCanvas.DefaultDrawingAttributes.Width = 3;
                inkCanvas.DefaultDrawingAttributes.Height = 3;
                inkCanvas.StrokeCollected += OnStrokeCollected;
                toolBar = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                };
                toolBar.Children.Add(NewButton("清空", OnClean));
                toolBar.Children.Add(NewButton("关闭", OnClose));
                Grid grid = new Grid();
                grid.Children.Add(inkCanvas);
                grid.Children.Add(toolBar);
                window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    AllowsTransparency = true,
                    Background = Brushes.Transparent,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false,
                    Content = grid,
                };
                window.Closed += (sender, e) => window = null;
            }
            window.Show();
            PlaceToolBar();
        }

        public static Window GetDoodleWindow()
        {
            return window;
        }

        public static void UpdateRect(Rect rect)
        {
            if (window == null)
            {
                return;
            }
            window.Left = rect.X;
            window.Top = rect.Y;
            window.Width = rect.Width;
            window.Height = rect.Height;
            PlaceToolBar();
        }

        public static void UpdateToolTopLeftPoint(Point point)
        {
            toolTopLeft = point;
            PlaceToolBar();
        }

        public static void CleanDoodle()
        {
            inkCanvas?.Strokes.Clear();
        }

        public static void ClearDoodle()
        {
            CleanDoodle();
        }

        public static void Destroy()
        {
            Console.WriteLine("Entrance Destroy");
            window?.Close();
        }

        public static void dismissDoodle()
        {
            window?.Hide();
        }

        public static string stringFromDoodleAction(DoodleAction doodleAction)
        {
            return new JavaScriptSerializer().Serialize(doodleAction);
        }

        /// <summary>
        /// Returns null for text that is not an action with at least one point, a colour and a
        /// width above 0.
        /// </summary>
        public static DoodleAction doodleActionFromString(string content)
        {
            try
            {
                DoodleAction action = new JavaScriptSerializer().Deserialize<DoodleAction>(content);
                if (action?.points == null || action.points.Count < 2 || action.points.Count % 2 != 0
                    || !(action.width > 0) || !(ColorConverter.ConvertFromString(action.color) is Color))
                {
                    return null;
                }
                return action;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Entrance doodleActionFromString: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// Draws a peer's stroke on the open board; does nothing when none is open.
        /// </summary>
        public static void addAction(DoodleAction doodleAction)
        {
            if (window == null)
            {
                return;
            }
            StylusPointCollection stylusPoints = new StylusPointCollection();
            for (int i = 0; i + 1 < doodleAction.points.Count; i += 2)
            {
                stylusPoints.Add(new StylusPoint(doodleAction.points[i] * inkCanvas.ActualWidth, doodleAction.points[i + 1] * inkCanvas.ActualHeight));
            }
            DrawingAttributes attributes = new DrawingAttributes
            {
                Color = (Color)ColorConverter.ConvertFromString(doodleAction.color),
                Width = doodleAction.width,
                Height = doodleAction.width,
            };
            // Added without raising StrokeCollected, so a peer's stroke is not sent back.
            inkCanvas.Strokes.Add(new Stroke(stylusPoints, attributes));
        }

        private static void OnStrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            List<double> points = new List<double>();
            foreach (StylusPoint point in e.Stroke.StylusPoints)
            {
                points.Add(point.X / inkCanvas.ActualWidth);
                points.Add(point.Y / inkCanvas.ActualHeight);
            }
            DrawingAttributes attributes = e.Stroke.DrawingAttributes;
            callback?.onDoodleActionGenerated(new DoodleAction { userId = userId, color = attributes.Color.ToString(), width = attributes.Width, points = points });
        }

        private static void OnClean(object sender, RoutedEventArgs e)
        {
            callback?.onWillCleanDoodle();
            CleanDoodle();
        }

        private static void OnClose(object sender, RoutedEventArgs e)
        {
            callback?.onCloseDoodle();
            Destroy();
        }

        /// <summary>
        /// The tool bar sits inside the board, at toolTopLeft given in screen units.
        /// </summary>
        private static void PlaceToolBar()
        {
            if (window == null)
            {
                return;
            }
            double x = toolTopLeft.X - window.Left;
            double y = toolTopLeft.Y - window.Top;
            // NaN, before the board has a place, counts as 0 like a point off the board.
            toolBar.Margin = new Thickness(x > 0 ? x : 0, y > 0 ? y : 0, 0, 0);
        }

        private static Button NewButton(string text, RoutedEventHandler click)
        {
            Button button = new Button { Content = text, Padding = new Thickness(8, 2, 8, 2) };
            button.Click += click;
            return button;
        }
    }
}
