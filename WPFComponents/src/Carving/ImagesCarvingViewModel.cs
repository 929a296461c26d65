using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Files;
using Logic.Services.Carving;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Carving
{
    /// <summary>
    /// What to carve images from: the unallocated space of all the images, or the images the user
    /// ticks; and how (the scan type, Quick by default).
    /// </summary>
    public class ImagesCarvingViewModel : BaseVM
    {
        private bool _isUnallocated = true;
        private ImageCarvingScanType _scanType = ImageCarvingScanType.Quick;

        public ImagesCarvingViewModel(IEnumerable<Image> images)
        {
            Images = images.Select(i => new CarvingImageViewModel(i)).ToList();
            foreach (var image in Images)
            {
                image.PropertyChanged += (s, e) => OnPropertyChanged("CanCarve");
            }
            ScanTypes = new[]
                        {
                            new ScanTypeOption(ImageCarvingScanType.Quick, "CarvingImagesQuickScan", "CarvingImagesQuickScanDetails"),
                            new ScanTypeOption(ImageCarvingScanType.Full, "CarvingImagesFullScan", "CarvingImagesFullScanDetails"),
                            new ScanTypeOption(ImageCarvingScanType.FullWithoutFilter, "CarvingImagesFullScanWithoutFilter", "CarvingImagesFullScanWithoutFilterDetails")
                        };
        }

        public IList<CarvingImageViewModel> Images { get; private set; }

        public IList<ScanTypeOption> ScanTypes { get; private set; }

        public bool IsUnallocated
        {
            get { return _isUnallocated; }
            set
            {
                if (_isUnallocated != value)
                {
                    _isUnallocated = value;
                    OnPropertyChanged("IsUnallocated");
                    OnPropertyChanged("CanCarve");
                }
            }
        }

        public ImageCarvingScanType ScanType
        {
            get { return _scanType; }
            set
            {
                if (_scanType != value)
                {
                    _scanType = value;
                    OnPropertyChanged("ScanType");
                }
            }
        }

        /// <summary>
        /// Carving needs the unallocated space chosen or at least one image ticked.
        /// </summary>
        public bool CanCarve
        {
            get { return IsUnallocated || Images.Any(i => i.IsSelected); }
        }

        public string Title
        {
            get { return ResourceService.GetString("CarvingImagesWindowTitle"); }
        }

        public string Note
        {
            get { return ResourceService.GetString("CarvingImagesNote"); }
        }

        public string UnallocatedText
        {
            get { return ResourceService.GetString("CarvingImagesUnallocatedSpace"); }
        }

        public string CarveFromText
        {
            get { return ResourceService.GetString("CarvingCarveFrom"); }
        }

        public string ScanTypeText
        {
            get { return ResourceService.GetString("CarvingImagesScanType"); }
        }
    }

    /// <summary>
    /// A scan type with its name and description.
    /// </summary>
    public class ScanTypeOption
    {
        public ScanTypeOption(ImageCarvingScanType scanType, string nameKey, string detailsKey)
        {
            ScanType = scanType;
            Name = ResourceService.GetString(nameKey);
            Details = ResourceService.GetString(detailsKey);
        }

        public ImageCarvingScanType ScanType { get; private set; }

        public string Name { get; private set; }

        public string Details { get; private set; }
    }

    /// <summary>
    /// An image the user may tick for carving.
    /// </summary>
    public class CarvingImageViewModel : BaseVM
    {
        private bool _isSelected;

        public CarvingImageViewModel(Image image)
        {
            Image = image;
        }

        public Image Image { get; private set; }

        public string Name
        {
            get { return Image.Name; }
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

        public override string ToString()
        {
            return Name;
        }
    }
}
