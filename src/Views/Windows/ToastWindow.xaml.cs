/*
 * Shows a short-lived notification in the bottom-right corner of an owner window, green for
 * success and orange otherwise. ShowToast sets the text, then starts a close timer and an opacity
 * fade of equal length. It also repositions the toast whenever the owner moves. The timer, the end
 * of the fade or a button click each close the window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// ToastWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ToastWindow
    {
        public ToastWindow()
        {
            InitializeComponent();
            Loaded += OnLoaded!;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AdjustPos();
        }

        public void ShowToast(Window owner, string message, bool isSuccess)
        {
            // Success toasts last 5 seconds and others 20; this value drives both the timer and
            // the fade.
            var time = isSuccess ? 5 : 20;
            Owner = owner;
            _message.Text = message;
            Background = new SolidColorBrush(isSuccess ? Colors.LimeGreen : Colors.Orange);

            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(time), };
            timer.Tick += (_, _) => {
                timer.Stop();
                Close();
             };
            timer.Start();

            BeginAnimation(OpacityProperty, new DoubleAnimation { From = 0.8, To = 0, Duration = TimeSpan.FromSeconds(time) }, OnAnimationCompleted);

            EventHandler onOwnerMoved = (_, _) => AdjustPos();
            owner.LocationChanged += onOwnerMoved;
            // Unsubscribing on close stops the owner's event from holding a reference to the
            // closed toast.
            Closed += (_, _) => owner.LocationChanged -= onOwnerMoved;

            Show();
        }

        private void AdjustPos()
        {
            // Leaves a 16-pixel margin; for example, owner Left 100, Width 800 and toast Width 300
            // give Left 584.
            Left = Owner.Left + Owner.Width - Width - 16;
            Top = Owner.Top + Owner.Height - Height - 16;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnAnimationCompleted(object? sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Wraps the timeline in a one-off storyboard targeting this window, so that a completion
        /// callback can be attached.
        /// </summary>
        private void BeginAnimation(DependencyProperty prop, Timeline timeline, EventHandler? onComplete = null)
        {
            var storyboard = new Storyboard();
            Storyboard.SetTarget(timeline, this);
            Storyboard.SetTargetProperty(timeline, new PropertyPath(prop));
            storyboard.Children.Add(timeline);
            if (onComplete != null) storyboard.Completed += onComplete;
            storyboard.Begin();
        }
    }
}
