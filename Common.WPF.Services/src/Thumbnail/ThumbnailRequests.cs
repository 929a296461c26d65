/*
 * Defines the objects that describe a thumbnail job and carry its outcome back. ExtractionToken
 * lets a caller cancel a job, block on Result, or receive an optional callback. ThumbnailRequest
 * names a source, either a weakly held stream or a path, together with the target container id.
 * StoreThumbnailRequest carries bytes to be stored in a container, and ThumbnailExtractionResult
 * packages the image, its bytes, the output path and any error.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.Caching;
using System.Threading;
using System.Windows.Media.Imaging;
using LorroTix;
using Zalvetor.Logger;
using Common.WPF.Services.Download;

namespace Common.WPF.Services.Thumbnail
{
    public class ExtractionToken<T> where T : class
    {
        /// <summary>
        /// Both are manual-reset events, so once set they stay set: a cancel cannot be undone, and
        /// a result is signalled only once.
        /// </summary>
        private readonly ManualResetEvent _canecelSync = new ManualResetEvent(false);
        private readonly ManualResetEvent _resultSync = new ManualResetEvent(false);
        /// <summary>
        /// The callback is invoked only when StrongDelegate yields a non-null delegate.
        /// </summary>
        private readonly WeakDelegate<Action<T>> _weakCallback;

        private T _result;

        internal ExtractionToken(Action<T> callback = null)
        {
            if (callback != null)
            {
                _weakCallback = new WeakDelegate<Action<T>>(callback);
            }
        }

        /// <summary>
        /// After Cancel, nothing is stored and Result stays unset, so its getter keeps waiting.
        /// Otherwise Result is set first, and then the callback runs on the thread that called
        /// SetResult.
        /// </summary>
        internal void SetResult(T param)
        {
            if (IsCanceled)
            {
                return;
            }
            Result = param;
            if (_weakCallback != null)
            {
                Action<T> callback = _weakCallback.StrongDelegate;
                if (callback != null)
                {
                    callback(param);
                }
            }
        }

        /// <summary>
        /// Waits up to 1 ms on the cancel event. It returns true once Cancel has been called.
        /// </summary>
        public bool IsCanceled
        {
            get { return _canecelSync.WaitOne(1); }
        }

        public void Cancel()
        {
            _canecelSync.Set();
        }

        /// <summary>
        /// The getter blocks with no timeout until SetResult stores a value.
        /// </summary>
        public T Result
        {
            get
            {
                _resultSync.WaitOne();
                return _result;
            }
            private set
            {
                _result = value;
                _resultSync.Set();
            }
        }
    }

    /// <summary>
    /// A container id is required. Dispose clears the id and drops the reference to the image
    /// bytes.
    /// </summary>
    internal class StoreThumbnailRequest : IDisposable
    {
        public StoreThumbnailRequest(string imageId, Guid containreId, byte[] image)
        {
            if (containreId == Guid.Empty)
            {
                throw new ArgumentException("containreId cannot be empty");
            }
            ImageId = imageId;
            ContainerId = containreId;
            ThumbnailData = image;
        }

        public string ImageId { get; private set; }

        public byte[] ThumbnailData { get; private set; }

        public Guid ContainerId { get; private set; }

        public void Dispose()
        {
            ImageId = String.Empty;
            ThumbnailData = null;
        }
    }

    public class ThumbnailExtractionResult
    {
        public ThumbnailExtractionResult(string outputPath, BitmapSource image, Exception error = null)
        {
            Image = image;
            OutputPath = outputPath;
            Error = error;
        }

        /// <summary>
        /// Adds the encoded image bytes alongside the decoded bitmap.
        /// </summary>
        public ThumbnailExtractionResult(string outputPath, BitmapSource image, byte[] imageData, Exception error = null)
            : this(outputPath, image, error)
        {
            ImageData = imageData;
        }

        public byte[] ImageData { get; private set; }

        public BitmapSource Image { get; private set; }

        public string OutputPath { get; private set; }

        public Exception Error { get; private set; }
    }

    /// <summary>
    /// Built either from a stream or from a path. The stream form sets Path to empty and holds the
    /// data weakly. The path form has no stream, so Data returns null.
    /// </summary>
    internal class ThumbnailRequest
    {
        private readonly WeakReference _weakData;
        public ThumbnailRequest(SourceType sourceType, Stream data, Guid containerId, ExtractionToken<ThumbnailExtractionResult> token, string imageId, string outputPath = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // In the stream form the id is used exactly as given, even when null or blank.
            ImageId = imageId;
            Path = string.Empty;
            Token = token;
            // The request does not keep the stream alive. If the caller drops it, Data can become
            // null before the request is handled.
            _weakData = new WeakReference(data);
            ContainerId = containerId;
            OutputPath = outputPath;
            SourceType = sourceType;
        }

        public ThumbnailRequest(SourceType sourceType, string path, Guid containerId, ExtractionToken<ThumbnailExtractionResult> token, string imageId, string outputPath = null)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException("path");
            }
            // With no id given, the path serves as the id; for example, a null imageId with path
            // "a.jpg" gives ImageId "a.jpg".
            ImageId = string.IsNullOrWhiteSpace(imageId) ? path : imageId;
            OutputPath = outputPath;
            Path = path;
            Token = token;
            ContainerId = containerId;
            SourceType = sourceType;
        }

        public string ImageId { get; private set; }

        public string Path { get; private set; }

        public string OutputPath { get; private set; }

        public Guid ContainerId { get; private set; }

        public ExtractionToken<ThumbnailExtractionResult> Token { get; private set; }

        public SourceType SourceType { get; private set; }

        /// <summary>
        /// Returns null for path-based requests, and for stream requests whose stream has been
        /// collected.
        /// </summary>
        public Stream Data
        {
            get
            {
                if (_weakData!= null)
                {
                    return _weakData.Target as Stream;
                }
                return null;
            }
        }
        /// <summary>
        /// Returns ImageId, so the request appears by its id in logs and debugging.
        /// </summary>
        public override string ToString()
        {
            return ImageId;
        }
    }
}
