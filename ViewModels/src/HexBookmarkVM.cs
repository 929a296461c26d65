/*
 * Shows a hex-view bookmark as its text plus the name of its memory source. The subtitle gives the
 * offset and the offset plus length in hexadecimal, followed by the length in bytes.
 */
using System.Drawing;
using Common.Resources;
using Data.Memory;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( HexBookmark ) )]
    public class HexBookmarkVM : ModelVM<HexBookmark> {
        public HexBookmarkVM(HexBookmark content) : base(content) { }

        public override Bitmap Icon {
            get { return Icons.bookmark_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.bookmark_32; }
        }

        public override Bitmap SmallClassIcon {
            get { return Icons.bookmark_16; }
        }

        public override string Title {
            get {
                string srcName = "";
                // Any exception raised while resolving the source name is swallowed. srcName then
                // stays empty and the title is still built, ending in a space.
                try {
                    srcName = $"({MemoryRangeUtil.GetName ( Content.Source.Value )})";
                } catch {

                }
                return $"{Content.Content.Value} {srcName}";
            }
        }

        public override string Subtitle {
            get {
                var begin = Content.Offset.Value;
                var end = Content.Offset.Value + Content.Length.Value;
                // Offset 16 with length 32 gives "0x00000010 - 0x00000030 (32b)", since the end is
                // the offset plus the length.
                return $"0x{begin:x8} - 0x{end:x8} ({Content.Length.Value}b)";
            }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsBookmarkPlural"); }
        }
    }
}
