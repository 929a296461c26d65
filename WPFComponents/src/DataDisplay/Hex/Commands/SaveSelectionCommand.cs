/*
 * Writes only the selected byte range of the controller's data stream to a file, in chunks of up
 * to one megabyte. It suggests a file name that carries the range in hex. A selection may have a
 * negative length, extending backwards from its offset, and GetSaveRegions turns it into start and
 * end for both the name and the save.
 */
using System;
using System.IO;
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    class SaveSelectionCommand : SaveCommandBase
    {
        private const int CHUNK_SIZE = 1024 * 1024;
        public SaveSelectionCommand(HexDataViewController controller)
            : base(controller)
        {
        }

        protected override void SaveInternal(string path)
        {
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                long start, end;
                GetSaveRegions(out start, out end);

                var data = new byte[CHUNK_SIZE];
                Stream source = HexDataViewController.Data;
                // End is exclusive: offset 16 and length 4 give start 16, end 20, and four bytes
                // copied.
                long left = end - start;
                // This moves the position of the controller's own stream, which stays there after
                // saving.
                source.Position = start;
                while (left > 0)
                {
                    // The cast is safe because the value never exceeds CHUNK_SIZE.
                    int toBeRead = (int)Math.Min(left, CHUNK_SIZE);
                    source.Read(data, 0, toBeRead);
                    fs.Write(data, 0, toBeRead);
                    left -= toBeRead;
                }
            }
        }

        protected override string GetCustomFileName(string name)
        {
            long start, end;
            GetSaveRegions(out start, out end);
            // X6 pads to at least six hex digits, e.g. "dump 0x000010-0x000014".
            return string.Format("{0} 0x{1:X6}-0x{2:X6}", name, start, end);
        }

        void GetSaveRegions(out long start, out long end)
        {
            if (HexDataViewController.SelectionLength >= 0)
            {
                start = HexDataViewController.SelectionOffset;
                end = start + HexDataViewController.SelectionLength;
            }
            else
            {
                // Offset 20 and length -4 give start 16, end 20, the same range as the forward
                // case.
                start = HexDataViewController.SelectionOffset + HexDataViewController.SelectionLength;
                end = HexDataViewController.SelectionOffset;
            }
        }
    }
}
