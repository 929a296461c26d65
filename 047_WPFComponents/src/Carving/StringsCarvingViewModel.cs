using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common.Resources;
using Data.Memory;

namespace WPFComponents.Carving
{
    /// <summary>
    /// The memory ranges the user ticks to carve strings from.
    /// </summary>
    public class StringsCarvingViewModel : INotifyPropertyChanged
    {
        public StringsCarvingViewModel(IEnumerable<MemoryNode> memoryRanges)
        {
            MemoryRanges = memoryRanges.Select(m => new CarvingMemoryRangeViewModel(m)).ToList();
            foreach (var range in MemoryRanges)
            {
                range.PropertyChanged += (s, e) => OnPropertyChanged("CanCarve");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<CarvingMemoryRangeViewModel> MemoryRanges { get; private set; }

        /// <summary>
        /// Carving needs at least one range ticked.
        /// </summary>
        public bool CanCarve
        {
            get { return MemoryRanges.Any(m => m.IsSelected); }
        }

        public string Title
        {
            get { return ResourceService.GetString("CarvingStringsWindowTitle"); }
        }

        public string Note
        {
            get { return ResourceService.GetString("CarvingStringsNote"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A memory range the user may tick for carving.
    /// </summary>
    public class CarvingMemoryRangeViewModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        public CarvingMemoryRangeViewModel(MemoryNode memoryRange)
        {
            MemoryRange = memoryRange;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public MemoryNode MemoryRange { get; private set; }

        public string Name
        {
            get { return MemoryRange.GetName(); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    var handler = PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("IsSelected"));
                    }
                }
            }
        }
    }
}
