using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Common.WPF.UI.Media
{
    /// <summary>
    /// MediaElement driven through the State property. Each state change issues the matching Play,
    /// Pause or Stop call, and commands change State rather than calling the player directly.
    /// </summary>
    public class MediaElementPlayer : MediaElement
    {
        /// <summary>
        /// Polls Position every 200 ms while playing and copies it into CurrentPosition.
        /// </summary>
        private readonly DispatcherTimer _seekTimer;
        /// <summary>
        /// True only while the timer writes CurrentPosition, so that write does not seek the media.
        /// </summary>
        private bool _isInternalChange;

        /// <summary>
        /// Length of the opened media in milliseconds. It is set each time State becomes Ready.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof (double),
                typeof (MediaElementPlayer), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register("Error", typeof (Exception),
                typeof (MediaElementPlayer), new UIPropertyMetadata(null));

        /// <summary>
        /// Position in whole milliseconds. A value written from outside seeks the media, e.g. 90500
        /// moves Position to 00:01:30.5.
        /// </summary>
        public static readonly DependencyProperty CurrentPositionProperty =
            DependencyProperty.Register("CurrentPosition", typeof (int),
                typeof (MediaElementPlayer),
                new UIPropertyMetadata(0, CurrentPositionChanged));

        /// <summary>
        /// Starts Idle. Only this class changes it.
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof (MediaElementStates),
                typeof (MediaElementPlayer),
                new UIPropertyMetadata(MediaElementStates.Idle, StateChangedCallback));


        /// <summary>
        /// Every change is copied straight to MediaElement.SpeedRatio.
        /// </summary>
        public static readonly DependencyProperty CurrentSpeedRatioProperty =
            DependencyProperty.Register("CurrentSpeedRatio", typeof (double),
                typeof (MediaElementPlayer),
                new UIPropertyMetadata(1.0, CurrentSpeedRatioChanged));

        public static RoutedUICommand ResetSpeedRatioCommand =
            new RoutedUICommand("Reset speed ration", "ResetSpeedRatio", typeof (MediaElementPlayer));

        public static RoutedUICommand RotateCWCommand =
            new RoutedUICommand("Rotate CW", "RotateCW", typeof (MediaElementPlayer));

        public static RoutedUICommand RotateCCWCommand =
            new RoutedUICommand("Rotate CCW", "RotateCCW", typeof (MediaElementPlayer));

        /// <summary>
        /// Initializes static members of the MediaElementPlayer class.
        /// </summary>
        static MediaElementPlayer()
        {
            // Makes the control look up a theme style keyed on this type instead of
            // MediaElement's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (MediaElementPlayer),
                new FrameworkPropertyMetadata(typeof (MediaElementPlayer)));

            // Class bindings make these commands work on every instance without per-instance
            // CommandBindings.
            CommandManager.RegisterClassCommandBinding(typeof (MediaElementPlayer),
                new CommandBinding(MediaCommands.TogglePlayPause, PlayCommandExecute,
                    PlayCommandCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof (MediaElementPlayer),
                new CommandBinding(MediaCommands.Stop, StopCommandExecute,
                    StopCommandCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof (MediaElementPlayer),
                new CommandBinding(ResetSpeedRatioCommand, ResetSpeedRatioCommandExecute));

            CommandManager.RegisterClassCommandBinding(typeof (MediaElementPlayer),
                new CommandBinding(RotateCWCommand, RotateCWCommandExecute, RotateCommandCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof (MediaElementPlayer),
                new CommandBinding(RotateCCWCommand, RotateCCWCommandExecute, RotateCommandCanExecute));
        }

        /// <summary>
        /// Initializes a new instance of the MediaElementPlayer class.
        /// </summary>
        public MediaElementPlayer()
        {
            MediaEnded += MediaPlayer_MediaEnded;
            MediaFailed += MediaPlayer_MediaFailed;
            MediaOpened += MediaPlayer_MediaOpened;
            SourceUpdated += MediaElementPlayer_SourceUpdated;

            // Created disabled and ticks on the dispatcher of the constructing thread. Only the
            // IsPlaying state enables it.
            _seekTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(200),
                DispatcherPriority.Normal, TimerUpdateCurrentPosiotion,
                Dispatcher.CurrentDispatcher) {IsEnabled = false};

            // A Source already present when the control loads starts the Idle-to-Loading step.
            Loaded += MediaElementPlayer_Loaded;
        }

        public double CurrentSpeedRatio
        {
            get { return (double) GetValue(CurrentSpeedRatioProperty); }
            set { SetValue(CurrentSpeedRatioProperty, value); }
        }

        public MediaElementStates State
        {
            get { return (MediaElementStates) GetValue(StateProperty); }
            private set { SetValue(StateProperty, value); }
        }

        public int CurrentPosition
        {
            get { return (int) GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        public Exception Error
        {
            get { return (Exception) GetValue(ErrorProperty); }
            set { SetValue(ErrorProperty, value); }
        }

        public double Duration
        {
            get { return (double) GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        private static void PlayCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            // Play/pause is offered only once media has opened, not while Idle, Loading or in
            // Error.
            e.CanExecute = mediaPlayer.State == MediaElementStates.IsPlaying ||
                           mediaPlayer.State == MediaElementStates.Ready ||
                           mediaPlayer.State == MediaElementStates.OnPause;
        }


        private static void RotateCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            // Rotation is offered only for media with a video stream.
            e.CanExecute = mediaPlayer.HasVideo;
        }

        private static void RotateCCWCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            mediaPlayer.Rotate(-90);
        }

        private static void RotateCWCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            mediaPlayer.Rotate(90);
        }

        private static void ResetSpeedRatioCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            mediaPlayer.SetValue(CurrentSpeedRatioProperty, 1.0);
        }


        private static void StopCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            // Stop moves to Ready, which also rewinds to 0 and refreshes Duration.
            e.CanExecute = mediaPlayer.State == MediaElementStates.IsPlaying ||
                           mediaPlayer.State == MediaElementStates.OnPause;
        }

        private static void StopCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            mediaPlayer.State = MediaElementStates.Ready;
        }

        private static void PlayCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) sender;
            mediaPlayer.TogglePlayPauseMedia();
        }

        /// <summary>
        /// When the property is changed, update the changes to the player
        /// </summary>
        private static void CurrentSpeedRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) d;
            mediaPlayer.SpeedRatio = (double) e.NewValue;
        }

        /// <summary>
        /// Is triggered when the current player position changing
        /// </summary>
        private static void CurrentPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer)d;

            // If the change is due to internal Call of Current Position, it mustn’t change the Media position
            if (mediaPlayer._isInternalChange)
                return;

            // The milliseconds argument may exceed 999. TimeSpan carries the excess into seconds
            // and minutes.
            mediaPlayer.Position = new TimeSpan(0, 0, 0, 0,
                (int) e.NewValue);
        }

        /// <summary>
        /// Rotates the media by changing its layout transform.
        /// This updates both normal and stretch properties
        /// </summary>
        /// <param name="angle">Media rotation angle</param>
        private void Rotate(double angle)
        {
            // An existing RotateTransform is reused. Any other LayoutTransform is replaced.
            var rotationTransform = LayoutTransform as RotateTransform;
            if (rotationTransform == null)
            {
                rotationTransform = new RotateTransform(0, 0.5, 0.5);
                LayoutTransform = rotationTransform;
            }

            // The angle accumulates across calls and is not wrapped into 0–360.
            rotationTransform.Angle += angle;

            // Swaps height and width when in auto
            if (HorizontalAlignment == HorizontalAlignment.Stretch ||
                VerticalAlignment == VerticalAlignment.Stretch)
            {
                if (VerticalAlignment != VerticalAlignment.Stretch)
                    Height = NaturalVideoHeight;

                if (HorizontalAlignment != HorizontalAlignment.Stretch)
                    Width = NaturalVideoWidth;
            }
        }
        /// <summary>
        /// Refresh the media when all is ready
        /// </summary>
        private void MediaElementPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshMedia();
        }

        /// <summary>
        /// When the player state has changed, switch between internal methods for media rolling, stop, play, pause
        /// </summary>
        private static void StateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mediaPlayer = (MediaElementPlayer) d;
            mediaPlayer.StateChanged((MediaElementStates) e.NewValue);
        }

        /// <summary>
        /// Load the media if exist source
        /// </summary>
        private void RefreshMedia()
        {
            // Loading starts only from Idle, so other states never reload the media.
            if (Source != null && State == MediaElementStates.Idle) State = MediaElementStates.Loading;
        }
        /// <summary>
        /// When the player state has changed, switch between internal methods for media rolling, stop, play, pause
        /// </summary>
        private void StateChanged(MediaElementStates newValue)
        {
            // Invalidate the command buttons that indicate whether they can be executed
            // like stop or play command
            CommandManager.InvalidateRequerySuggested();

            switch (newValue)
            {
                // Stops the media
                case MediaElementStates.Error:
                    StopMedia();
                    break;
                // Reset the media by refreshing it
                case MediaElementStates.Idle:
                    Error = null;
                    RefreshMedia();
                    break;
                case MediaElementStates.IsPlaying:
                    // Activates the seek timer that updates the current position every 200ms
                    _seekTimer.IsEnabled = true;
                    Play();
                    break;
                case MediaElementStates.Ready:
                    StopMedia();
                    // Updates the Duration because it is available here
                    Duration = NaturalDuration.TimeSpan.TotalMilliseconds;
                    break;
                case MediaElementStates.Loading:
                    // The play is needed to load the media.
                    Play();
                    // And stop is to ensure the media isn't playing.
                    StopMedia();
                    break;
                // Stops the seek timer update and pause the media
                case MediaElementStates.OnPause:
                    _seekTimer.IsEnabled = false;
                    Pause();
                    break;
            }
        }

        private void MediaElementPlayer_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // If State is already Idle the value does not change, the callback does not run, and
            // nothing reloads.
            State = MediaElementStates.Idle;
        }

        /// <summary>
        /// When the seek timer is ticking, update the CurrentPosition for the UI
        /// This propertyChange doesn't trigger the to update MedialElement Position
        /// </summary>
        private void TimerUpdateCurrentPosiotion(object sender, EventArgs e)
        {
            // The fractional milliseconds are truncated.
            UpdateCurrentPosition((int) Position.TotalMilliseconds, true);
        }

        /// <summary>
        /// Updating the current position for the UI
        /// </summary>
        private void UpdateCurrentPosition(int value, bool internalChange = false)
        {
            if (internalChange)
            {
                // Updating CurrentPosition is an internal change.
                // this bool is used to ignore the OnChanged event
                _isInternalChange = true;
                SetValue(CurrentPositionProperty, value);
                // Cleared straight after the write, so outside writes made later still seek.
                _isInternalChange = false;
            }
            else
            {
                SetValue(CurrentPositionProperty, value);
            }
        }

        /// <summary>
        /// Toggle media state
        /// </summary>
        private void TogglePlayPauseMedia()
        {
            if (State == MediaElementStates.IsPlaying)
            {
                // From Ready or OnPause the else branch starts playback. An Error state blocks it
                // until State returns to Idle, which clears Error.
                State = MediaElementStates.OnPause;
            }

            else
            {
                // If an error occured or there is no source, the media can't be played.
                if (Error != null || Source == null)
                    return;

           
                    State = MediaElementStates.IsPlaying;
            }
        }

        /// <summary>
        /// Stop the media and initialize the current position
        /// </summary>
        private void StopMedia()
        {
            // The timer stops before the reset, so no later tick overwrites the zero. The zero is
            // not an internal change and also seeks to the start.
            _seekTimer.IsEnabled = false;
            Stop();
            CurrentPosition = 0;
        }

        /// <summary>
        /// When the media fails, a switch to Error state is made and the media is stopped
        /// </summary>
        private void MediaPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Error is set before State, so code reacting to the Error state can already read the
            // exception.
            Error = e.ErrorException;
            State = MediaElementStates.Error;
        }

        /// <summary>
        /// Media is resized according to the stretch property
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // When the width or length is automatic,
            // The media element should be unstreched to show the realsize
            if (HorizontalAlignment != HorizontalAlignment.Stretch &&
                VerticalAlignment != VerticalAlignment.Stretch)
            {
                // Show the media with its real size
                if (availableSize.Width >= NaturalVideoWidth && availableSize.Height >= NaturalVideoHeight)
                    Stretch = Stretch.None;
                else
                    Stretch = Stretch.Uniform;
            }
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Update ready state when MediaElement is ready and NaturalDuration is defined.
        /// </summary>
        private void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Media without a known duration goes to Error with Error left null. Play stays
            // disabled until State returns to Idle.
            if (NaturalDuration.HasTimeSpan)
                State = MediaElementStates.Ready;
            else
                State = MediaElementStates.Error;
        }

        /// <summary>
        /// Returns to the ready state when the media is over
        /// </summary>
        private void MediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Handled stops MediaEnded from routing further. Ready then stops the media and
            // rewinds it to 0.
            e.Handled = true;
            State = MediaElementStates.Ready;
        }
    }
}
