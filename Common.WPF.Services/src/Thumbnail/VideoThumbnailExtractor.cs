/*
 * Decodes one frame of a video held in a stream into a frozen WPF bitmap through Media Foundation,
 * which the constructor starts and Dispose shuts down. GetThumbnail asks a source reader for RGB32
 * output and takes the frame layout from GetVideoFormat. It then seeks to mid-duration and reads
 * one sample, or, when seeking is unavailable or slow, reads up to ten samples from the start.
 * GetSample refreshes the layout on media type changes, and that layout sizes the bitmap.
 */
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;
using System;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using Common.WPF.Services.Thumbnail;

namespace Common.WPF.Services.Thumbnail
{
    public class VideoThumbnailExtractor : IDisposable
    {
        private const int MF_VERSION = 0x10070;
        /// <summary>
        /// Media Foundation's value addressing the first video stream rather than a numbered stream
        /// index.
        /// </summary>
        private const int MF_SOURCE_READER_FIRST_VIDEO_STREAM = -4;

        /// <summary>
        /// Every later Media Foundation call in this class depends on this startup.
        /// </summary>
        public VideoThumbnailExtractor()
        {
            CheckHResult(MFExtern.MFStartup(MF_VERSION, MFStartup.Full));
        }

        /// <summary>
        /// Returns null when RGB32 output is unavailable or no sample arrives; the finally block
        /// forces a collection and finalizer pass even on exceptions, so unreferenced COM wrappers
        /// created here get finalized.
        /// </summary>
        public BitmapSource GetThumbnail(Stream stream)
        {
            try
            {
                // Wraps the managed stream as a COM IStream, the form Media Foundation's
                // byte-stream factory accepts.
                IStream managedStream = new ManagedIStream(stream);
                IMFByteStream byteStream;

                CheckHResult(MFExtern.MFCreateMFByteStreamOnStream(managedStream, out byteStream));

                IMFAttributes attributes;

                CheckHResult(MFExtern.MFCreateAttributes(out attributes, 1));

                // Lets the reader convert decoded frames to the RGB32 subtype requested below
                // rather than failing on the decoder's native format.
                CheckHResult(attributes.SetUINT32( MFAttributesClsid.MF_SOURCE_READER_ENABLE_VIDEO_PROCESSING, (int)1));

                IMFSourceReader sourceReader;

                CheckHResult(MFExtern.MFCreateSourceReaderFromByteStream(byteStream, attributes, out sourceReader));

                IMFMediaType mediaType;

                CheckHResult(MFExtern.MFCreateMediaType(out mediaType));

                CheckHResult(mediaType.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video));
                CheckHResult(mediaType.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.RGB32));

                // Without this partial type, samples keep the decoder's format and GetVideoFormat
                // returns null.
                CheckHResult(sourceReader.SetCurrentMediaType(MF_SOURCE_READER_FIRST_VIDEO_STREAM, IntPtr.Zero, mediaType));

                CheckHResult(sourceReader.SetStreamSelection(MF_SOURCE_READER_FIRST_VIDEO_STREAM, true));

                var videoFormat = GetVideoFormat(sourceReader);

                if (!videoFormat.HasValue)
                {
                    return null;
                }

                bool canSeek = CanSeek(sourceReader);

                if (canSeek)
                {
                    // Any exception while seeking falls back to the sequential read below.
                    try
                    {
                        var duration = GetDuration(sourceReader);
                        // Units are 100 nanoseconds: a 60-second clip has duration 600,000,000, so
                        // the reader seeks to 300,000,000.
                        var position = new PropVariant(duration / 2);
                        CheckHResult(sourceReader.SetCurrentPosition(Guid.Empty, position));
                    }
                    catch (Exception)
                    {
                        canSeek = false; // If the source does not support seeking, this will fail with MF_E_INVALIDREQUEST.
                    }
                }

                IMFSample sample = null;
                ThumbnailFormat? currentFormat;
                // After a seek only one sample is read; a reported type change replaces the layout
                // read before seeking.
                if (canSeek)
                {
                    GetSample(sourceReader, out sample, out currentFormat); // One sample should be enough
                    if(currentFormat != null)
                        videoFormat = currentFormat;
                }
                else
                {
                    for (int n = 0; n < 10; n++) // Limit to 10 samples. Should be enough to get a sample with data.
                    {
                        IMFSample currentSample;
                        // Keeps the last non-null sample and stops at end of stream, a null sample
                        // or a non-RGB32 type change; a three-frame clip yields its third frame.
                        bool result = GetSample(sourceReader, out currentSample, out currentFormat);
                        if(!result || currentSample == null)
                            break;
                        sample = currentSample;
                        if (currentFormat != null)
                            videoFormat = currentFormat;
                        // Collects and finalizes samples replaced in earlier iterations before the
                        // next read.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }

                if (sample == null)
                {
                    return null;
                }

                IMFMediaBuffer buffer;

                CheckHResult(sample.ConvertToContiguousBuffer(out buffer));

                IntPtr start;
                int unused, size;

                // The bitmap reads Stride × Height bytes from the locked start address.
                CheckHResult(buffer.Lock(out start, out unused, out size));

                // Bgr32 matches RGB32's byte order in memory; a 1280×720 frame with stride 5120
                // copies 5120 × 720 = 3,686,400 bytes.
                var bitmapSource = BitmapSource.Create(
                                            videoFormat.Value.Width,
                                            videoFormat.Value.Height,
                                            96,
                                            96,
                                            PixelFormats.Bgr32,
                                            null,
                                            start,
                                            videoFormat.Value.Stride * videoFormat.Value.Height,
                                            videoFormat.Value.Stride
                                            );

                // Once frozen, the bitmap is read-only and usable from any thread.
                bitmapSource.Freeze();

                buffer.Unlock();
                return bitmapSource;
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Returns false at end of stream, on a null sample, or when a type change leaves a
        /// non-RGB32 format; videoFormat stays null unless the type changed to a readable one.
        /// </summary>
        private static bool GetSample(IMFSourceReader sourceReader, out IMFSample ppSample, out ThumbnailFormat? videoFormat)
        {
            videoFormat = null;

            int flags = (int)MF_SOURCE_READER_FLAG.None;
            int actualStreamIndex;
            long timeStamp;

            CheckHResult(sourceReader.ReadSample(
                MF_SOURCE_READER_FIRST_VIDEO_STREAM,
                0,
                out actualStreamIndex,
                out flags,
                out timeStamp,
                out ppSample
                ));


            if (ppSample == null || (flags & (int)MF_SOURCE_READER_FLAG.Endofstream) == (int)MF_SOURCE_READER_FLAG.Endofstream)
                return false;

            if ((flags & (int)MF_SOURCE_READER_FLAG.CurrentMediaTypeChanged) != 0)
            {
                var format = GetVideoFormat(sourceReader);

                if (!format.HasValue)
                {
                    return false;
                }
                videoFormat = format;
            }

            return true;
        }

        public void Dispose()
        {
            CheckHResult(MFExtern.MFShutdown());
        }

        /// <summary>
        /// Throws for a failing HRESULT, so each Media Foundation call stops the flow at its first
        /// failure.
        /// </summary>
        private static void CheckHResult(int mfCreateMediaType)
        {
            MFError.ThrowExceptionForHR(mfCreateMediaType);
        }

        /// <summary>
        /// Returns null when the current output type is not RGB32.
        /// </summary>
        private static ThumbnailFormat? GetVideoFormat(IMFSourceReader sourceReader)
        {
            IMFMediaType mediaType;
            CheckHResult(sourceReader.GetCurrentMediaType(MF_SOURCE_READER_FIRST_VIDEO_STREAM, out mediaType));

            Guid subType;
            mediaType.GetGUID(MFAttributesClsid.MF_MT_SUBTYPE, out subType);

            if (subType != MFMediaType.RGB32)
            {
                return null;
            }

            long value;
            CheckHResult(mediaType.GetUINT64(MFAttributesClsid.MF_MT_FRAME_SIZE, out value));
            // Width is the high 32 bits and height the low 32: 1280×720 is stored as (1280 << 32)
            // | 720.
            var width = value >> 32;
            var height = value & 0xFFFFFFFF;

            int stride;
            CheckHResult(mediaType.GetUINT32(MFAttributesClsid.MF_MT_DEFAULT_STRIDE, out stride));

            var format = new ThumbnailFormat
            {
                Width = (int)width,
                Height = (int)height,
                Stride = stride
            };
            return format;
        }

        /// <summary>
        /// True only when the source can seek and does not flag seeking as slow.
        /// </summary>
        private static bool CanSeek(IMFSourceReader sourceReader)
        {
            PropVariant value = new PropVariant();
            CheckHResult(sourceReader.GetPresentationAttribute((int)MF_SOURCE_READER.MediasourceIndex, MFAttributesClsid.MF_SOURCE_READER_MEDIASOURCE_CHARACTERISTICS, value));

            var characteristics = value.GetUInt();
            value.Clear();

            if ((characteristics & (uint)MFMEDIASOURCE_CHARACTERISTICS.MFMEDIASOURCE_CAN_SEEK) != 0 && (characteristics & (uint)MFMEDIASOURCE_CHARACTERISTICS.MFMEDIASOURCE_HAS_SLOW_SEEK) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The duration comes back unsigned, in 100-nanosecond units.
        /// </summary>
        private static long GetDuration(IMFSourceReader sourceReader)
        {
            PropVariant value = new PropVariant();
            CheckHResult(sourceReader.GetPresentationAttribute((int)MF_SOURCE_READER.MediasourceIndex, MFAttributesClsid.MF_PD_DURATION, value));
            var duration = value.GetULong();
            value.Clear();
            return (long)duration;
        }
    }



    /// <summary>
    /// Width and Height in pixels and Stride in bytes per row, taken from the reader's RGB32 type.
    /// </summary>
    public struct ThumbnailFormat
    {
        public int Width;
        public int Height;
        public int Stride;
    }

}
