/*
 * Displays a bitmap that can be turned in 90-degree steps with an animated rotation. The
 * RotateLeft and RotateRight commands change Angle. Angle's change callback builds a fresh
 * RotateTransform about the image centre and animates it from the old to the new angle over 0.2 s.
 * Setting a new Source resets Angle to 0, which animates the image back to upright.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WPFComponents.ImageViewer
{
    /// <summary>
    /// Interaction logic for RotateableImage.xaml
    /// </summary>
    public partial class RotateableImage
    {
        public RotateableImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Angle defaults to 0 and is never wrapped: four RotateRight executions leave it at 360,
        /// not 0.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(int), typeof(RotateableImage), new FrameworkPropertyMetadata(0, OnAnglePropertyChanged));


        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof (System.Windows.Media.Imaging.BitmapSource), typeof (RotateableImage),
                                        new PropertyMetadata(OnSourcePropertyChanged));

        private static void OnAnglePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {

            var img = (RotateableImage)dependencyObject;
            img.ApplyRotation((int)dependencyPropertyChangedEventArgs.OldValue,
                                   (int)dependencyPropertyChangedEventArgs.NewValue);
        }

        private static void OnSourcePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {

            var img = (RotateableImage)dependencyObject;
            // If Angle is already 0, no change is raised and no animation runs.
            img.Angle = 0;
        }

        public System.Windows.Media.Imaging.BitmapSource Source
        {
            get { return (System.Windows.Media.Imaging.BitmapSource) GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public int Angle
        {
            get { return (int)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        private void ApplyRotation(int oldAngle, int angle)
        {
            // The pivot uses the image's current rendered size, so a 200x100 image turns around
            // (100, 50).
            var centerX = image.ActualWidth / 2;
            var centerY = image.ActualHeight / 2;
            // Starting the new transform at oldAngle and replacing RenderTransform each time makes
            // every rotation begin from the angle the previous one targeted.
            var rotation = new System.Windows.Media.RotateTransform(oldAngle, centerX, centerY);


            var anim = new DoubleAnimation(oldAngle, angle, new Duration(TimeSpan.FromSeconds(0.2)));
            image.RenderTransform = rotation;
            rotation.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty, anim);
        }


        /// <summary>
        /// Each read returns a new command bound to this instance and its direction.
        /// </summary>
        public ICommand RotateLeft { get { return new RotateCommand(this, RotateCommand.Direction.Left); } }
        public ICommand RotateRight { get { return new RotateCommand(this, RotateCommand.Direction.Right); } }

        public class RotateCommand : ICommand
        {
            private readonly RotateableImage _img;
            private readonly Direction _dir;

            public RotateCommand(RotateableImage img, Direction dir)
            {
                _img = img;
                _dir = dir;
            }

            public enum Direction
            {
                Left = 0,
                Right = 1
            }


            #region Implementation of ICommand

            public void Execute(object parameter)
            {
                // Left subtracts 90 and Right adds 90; for example, Angle 90 after Left becomes 0,
                // which calls ApplyRotation(90, 0).
                _img.Angle += (_dir == Direction.Left) ? -90 : 90;
            }

            public bool CanExecute(object parameter)
            {
                // Rotation is always allowed, whatever the parameter.
                return true;
            }

            public event EventHandler CanExecuteChanged;

            #endregion
        }
    }
}
