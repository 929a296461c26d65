using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Memory;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Carving
{
    /// <summary>
    /// The memory ranges the user ticks to carve strings from.
    /// </summary>
    public class StringsCarvingViewModel : BaseVM
    {
        public StringsCarvingViewModel(IEnumerable<MemoryNode> memoryRanges)
        {
            MemoryRanges = memoryRanges.Select(m => new CarvingMemoryRangeViewModel(m)).ToList();
            foreach (var range in MemoryRanges)
            {
                range.PropertyChanged += (s, e) => OnPropertyChanged("CanCarve");
            }
        }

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
    }

    /// <summary>
    /// A memory range the user may tick for carving.
    /// </summary>
    public class CarvingMemoryRangeViewModel : BaseVM
    {
        private bool _isSelected;

        public CarvingMemoryRangeViewModel(MemoryNode memoryRange)
        {
            MemoryRange = memoryRange;
        }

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
                    OnPropertyChanged("IsSelected");
                }
            }
        }
    }
}
