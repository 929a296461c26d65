/*
 * Data holder for one image: its name and path, whether it is split, its type, its MD5 and SHA256
 * strings, and a property list that starts empty.
 */
using System.Collections.Generic;

namespace Zalvetor.Common.Services.Common.Ufd
{
    public class ImageData
    {
        public string Image { get; set; }

        public string Path { get; set; }

        public bool IsSplit { get; set; }

        public UfdType UfdType { get; set; }

        public string MD5 { get; set; }

        public string SHA256 { get; set; }

        public List<UfdProperty> UfdSection { get; private set; }

        public ImageData()
        {
            UfdSection = new List<UfdProperty>();
        }
    }
}
