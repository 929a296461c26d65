using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utils.Streams;

namespace EmbeddedFilesID
{
    /// <summary>
    /// IDCarving for JPEG Files
    /// </summary>
    public class JpegId
    {
        /// <summary>
        /// Scan 1,024k Byte at a time
        /// The buffer size is at least bigger than
        /// the smallest Jepg image we may find = 134 bytes
        /// </summary>
        private const int BUFFER_SIZE = 1048576;
		
        /// <summary>
        /// minimum length of a JPEG is 134 bytes
        /// </summary>
        public const int MIN_JPEG_LEN = 134;

        private readonly ResourcesPool<byte[]> _resourcesPool;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="degreeOfParallelism">Since we make simultaneous accesses to the same stream, we need to know how many threads currently are going to use this class.</param>
        public JpegId(int degreeOfParallelism = 1)
        {
            // Each scan takes two buffers, one for reading and one for the buffered stream, hence
            // twice the degree of parallelism.
            _resourcesPool = new ResourcesPool<byte[]>(degreeOfParallelism * 2, () => new byte[JpegId.BUFFER_SIZE]);
        }

        public IEnumerable<EmbeddedFileIdResult> GetEmbeddedJPEGs(Stream source, long startOffset, long totalLength)
        {

            var buffer1 = _resourcesPool.GetOrAddResource();
            var buffer2 = _resourcesPool.GetOrAddResource();

            // The result is a fully built List, so the buffers can go back to the pool as soon as
            // this call returns.
            var values = GetEmbeddedJPEGs(source, startOffset, totalLength, buffer1, buffer2);

            _resourcesPool.Done(buffer1);
            _resourcesPool.Done(buffer2);

            return values;
        }

        /// <summary>
        /// Scans [startOffset, startOffset + totalLength), clipped to the stream end. Results hold
        /// absolute offsets, and secondaryBuffer is handed to the buffered stream.
        /// </summary>
        public static List<EmbeddedFileIdResult> GetEmbeddedJPEGs(Stream source, long startOffset, long totalLength, byte[] buffer, byte[] secondaryBuffer = null)
        {
            //if the window length is bigger than what´s left in the available space
            var actualEndOffset = startOffset + totalLength < source.Length ? startOffset + totalLength : source.Length;

            using (Stream bufferedStream = new BufferedStreamPlus(source, secondaryBuffer))
            {
                var results = new List<EmbeddedFileIdResult>();
                var startingPosition = startOffset;

                // A window with MIN_JPEG_LEN bytes or fewer left cannot hold a valid image, so the
                // scan stops there.
                while (startingPosition < (actualEndOffset - MIN_JPEG_LEN)) //no sense in allocating space for smaller fiiles
                {
                    // TryParseJPEG moves the stream, so every window seeks back to its own start.
                    bufferedStream.Position = startingPosition;
                    
                    // Reads at most one buffer. The value fits in an int because it is capped at
                    // BUFFER_SIZE.
                    int bytesToRead = (int)(BUFFER_SIZE < (actualEndOffset - startingPosition) ? BUFFER_SIZE : (actualEndOffset - startingPosition));

                    var bytesRead = bufferedStream.Read(buffer, 0, bytesToRead);

                    if (bytesRead < MIN_JPEG_LEN)
                    {
                        break;
                    }

                    int j = 0;
                    while (j < (bytesRead - 1))
                    {
                        bool haveHeaderStart = false;
                        int k;
                        // Stops one byte short so that buffer[k + 1] stays inside the bytes that
                        // were read.
                        for (k = j; k < (bytesRead - 1); k++)
                        {
                            if (buffer[k] == 0xFF && buffer[k + 1] == 0xD8)
                            {
                                haveHeaderStart = true;
                                j = k;
                                break;
                            }
                        }
                        if (!haveHeaderStart)
                        {
                            // If no marker is found, the window moves forward by bytesRead - 1.
                            // The last byte is kept so an FF D8 pair split across windows is still
                            // found.
                            j = bytesRead - 1;
                            break;
                        }

                        // Then pass it through the strict parser
                        bufferedStream.Position = startingPosition + j;
                        long length;
                        bool parsedOK = TryParseJPEG(bufferedStream, out length);
                        if (parsedOK)
                        {
                            results.Add(new EmbeddedFileIdResult((long)(startingPosition + j), length));
                        }
                        // Length is at least 2 even on failure, so the scan always moves past this
                        // FF D8. On success it skips the whole image, and the jump may go beyond
                        // the window.
                        j += (int)length;
                    }
                    // Doesn't rescan the areas already considered, while not missing any starting point
                    startingPosition += j;
                }
                return results;
            }
        }

        /// <summary>
        /// Try to parse a JPEG file
        /// </summary>
        /// <param name="reader">Stream to use</param>
        /// <param name="length">Length of the file if we could parse it</param>
        /// <returns>Whether we parsed this as JPEGOK or not</returns>
        private static bool TryParseJPEG(Stream reader, out long length)
        {

            // Length counts from the FF D8 start marker, so its 2 bytes are already included.
            length = 2; // Already parsed header
            if (reader.Position + 2 > reader.Length)
            {
                return false;
            }

            var bytes = reader.ReadByte();

            if (bytes != 255)
            {
                return false;
            }

            bytes = reader.ReadByte();
            if (bytes != 216)
            {
                return false;
            }

            JpegMarkers foundMarkers = new JpegMarkers();
            // Each header segment is FF, a marker code and a 2-byte big-endian length that counts
            // itself. For example, 00 10 gives 16, so 14 bytes are skipped and length grows by 18.
            while (reader.Position + 4 < reader.Length) // Need at least four bytes left
            {
                bytes = reader.ReadByte();
                var byte2 = reader.ReadByte();

                var tempLength = reader.ReadByte() * 256;
                tempLength = tempLength + reader.ReadByte();

                // A non-FF byte or a stuffed FF 00 ends the header segments. The 4 bytes just read
                // count as the start of the entropy-coded data.
                if (bytes != 255 || byte2 == 0x00)
                {
                    if (!foundMarkers.GoodMarkers())
                    {
                        return false;
                    }
                    length = length + 4; // 2 bytes markers, 2 byte length
                    break;
                }
                if (!foundMarkers.AddMarkerType(byte2))
                {
                    return false;
                }

                // A length of 2 or less would mean an empty or backwards segment, so it is
                // rejected, as is one that runs past the end of the stream.
                if ((reader.Position + tempLength > reader.Length) || (tempLength <= 2))
                {
                    return false;
                }

                reader.Seek(tempLength - 2, SeekOrigin.Current); // Includes the 2 bytes length
                length = length + (tempLength - 2 + 4);

            }

            // Walks the entropy-coded data byte by byte. FF 00 is stuffing, FF D9 ends the image,
            // and any other marker here rejects the candidate.
            while (reader.Position + 2 <= reader.Length)
            {
                bytes = reader.ReadByte();
                if (bytes != 255)
                {
                    // Non-Marker
                    length = length + 1;
                    continue;
                }
                // Need to search for an end marker
                var byte2 = reader.ReadByte();

                if (byte2 == 0x00)
                {
                    // Stuffed FF, nothing to see here
                    length = length + 2;
                    continue;
                }
                if (byte2 != 217)
                {
                    // Starting a new section, return the result
                    return false;
                }
                // End marker found, return the result
                length = length + 2;
                return true;

            }
            // We can't see an end marker. Treat this as an error
            return false;
        }


    }


    /// <summary>
    /// Handles the Markers found inside a file, and allows to answer the question: Do I have enough to say that this is a JPEG file?
    /// </summary>
    internal class JpegMarkers
    {
        /// <summary>
        /// Small number, so that jpegs stored as accompanying thumbnails will also be returned
        /// </summary>
        private const int MIN_NUM_OF_MARKERS = 4;

        /// <summary>
        /// Segments that must all be present before the header counts as a JPEG.
        /// </summary>
        bool _foundStartOfScan;
        bool _foundQuantTableDef;
        bool _foundHuffmanTableDef;
        bool _foundStartOfFrame;
        int _markerCount;

        /// <summary>
        /// Codes that may not appear as segment markers in the header: a padding or stuffing pair,
        /// another start marker or an end marker.
        /// </summary>
        private int[] _illegalMarkers = { 0, 0xff, 0xd8, 0xd9 };
        /// <summary>
        /// All SOF variants except C4 (Huffman table), C8 (reserved) and CC (arithmetic
        /// conditioning).
        /// </summary>
        private int[] _startOfFrameMarkers = { 0xc0, 0xc1, 0xc2, 0xc3, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xcb, 0xcd, 0xce, 0xcf };

        /// <summary>
        /// Constructor. Mainly for starting values
        /// </summary>
        public JpegMarkers()
        {
            _foundStartOfScan = false;
            _foundQuantTableDef = false;
            _foundHuffmanTableDef = false;
            _foundStartOfFrame = false;
            _markerCount = 0;
        }

        /// <summary>
        /// Adds the markers we have found, so we can decide later if this was a jpeg file
        /// </summary>
        /// <param name="markerType">Code found in the file</param>
        public bool AddMarkerType(int markerType)
        {

            // An illegal code rejects the whole candidate. Accepted codes of any kind add to the
            // marker count.
            if (_illegalMarkers.Contains(markerType))
            {
                return false;
            }
            _markerCount++;

            switch (markerType)
            {
                case 0xda:
                    _foundStartOfScan = true;
                    break;
                case 0xdb:
                    _foundQuantTableDef = true;
                    break;
                case 0xc4:
                    _foundHuffmanTableDef = true;
                    break;
                default:
                    if (_startOfFrameMarkers.Contains(markerType))
                    {
                        _foundStartOfFrame = true;
                    }
                    break;

            }
            return true;

        }

        /// <summary>
        /// Do we have enough markers to decide that we have a jpeg?
        /// </summary>
        /// <returns></returns>
        public bool GoodMarkers()
        {
            // Both conditions must hold: at least four markers in total, and each of scan,
            // quantisation table, Huffman table and frame seen.
            if (_markerCount < MIN_NUM_OF_MARKERS)
            {
                return false;
            }

            return _foundStartOfScan && _foundQuantTableDef && _foundHuffmanTableDef && _foundStartOfFrame;
        }
    }



}
