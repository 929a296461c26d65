/*
 * Holds the state of one drag gesture: the source element, the source element's DataContext as the
 * dragged data, the start point and the allowed effect. DragDropHelper creates one per mouse press
 * and sets IsOverDropErea and CanDrop as the drag crosses drop targets, and change notifications
 * let bound drag templates react.
 */
namespace Common.WPF.UI.Helpers.DragDrop
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Stores information about the drag operation
    /// </summary>
    public class DragInfo : INotifyPropertyChanged
    {
        private bool _isOverDropErea;
        private bool _canDrop;

        public DragInfo(FrameworkElement visualSource, Point dragStartPosition)
        {
            DragStartPosition = dragStartPosition;
            // Effects is always Move, because its setter is private and only the constructor sets
            // it.
            Effects = DragDropEffects.Move;
            VisualSource = visualSource;

            // With a null source, Data stays null, and DragDropHelper then never starts
            // DoDragDrop.
            if (VisualSource != null)
            {
                Data = VisualSource.DataContext;
            }
        }

        public object Data { get; private set; }

        public Point DragStartPosition { get; private set; }

        public DragDropEffects Effects { get; private set; }

        public FrameworkElement VisualSource { get; private set; }

        public bool IsOverDropErea 
        { 
            get
            {
                return _isOverDropErea;
            }
            set
            {
                // The change is raised even when the value is unchanged.
                _isOverDropErea = value;
                RisePropertyChanged("IsOverDropErea");
            }
        }

        public bool CanDrop
        {
            get
            {
                return _canDrop;
            }
            set
            {
                _canDrop = value;
                RisePropertyChanged("CanDrop");
            }
        }

        private void RisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
