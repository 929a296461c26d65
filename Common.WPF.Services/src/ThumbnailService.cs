using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zalvetor.Logger;
using Common.Infrastructure.Collections;
using Common.WPF.Services.Thumbnail;

namespace Common.WPF.Services
{
    /// <summary>
    /// ThumbnailService is a singleton service that manage the extarction and the storing of thumbnails from different sources (image or video).
    /// it also supports extracting thumbnails from avi video for OS above Vista
    /// supports following extensions '.avi', '.wmv', '.flv', '.mp4', '.mov', '.asf', '.mpg', '.mpeg', '.vob', '.3gp', '.m2ts'
    /// </summary>
    public class ThumbnailService : IDisposable
    {
        private const int DefaultThumbnailSize = 80;
        private readonly Thread _thumbnailWorker;
        private readonly BlockQueue<ThumbnailRequest> _pendingThumbnailRequests;
        private readonly ConcurrentDictionary<Guid, IThumbnailContainer> _containers = new ConcurrentDictionary<Guid, IThumbnailContainer>();
        private readonly BlockKeyCollection<string, StoreThumbnailRequest> _pendingStoreRequests;
        private readonly VideoThumbnailExtractor _videoThumbnailExtractor;
        private readonly ManualResetEvent _storeRequestsFlag = new ManualResetEvent(false); // Flag to signal store thread to start processing store requests
        private IThumbnailContainer _defaultContainer;
        private Thread _storeWorker;
        private static BitmapSource _emptyImage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailService"/> class.
        /// </summary>
        public ThumbnailService()
        {
            _pendingThumbnailRequests = new BlockQueue<ThumbnailRequest>();
            // The store worker writes in batches. It is woken only when the thumbnail queue runs
            // dry, so saving never competes with extraction on a busy queue.
            _pendingThumbnailRequests.OnEmpty += () =>
                {
                    // fire store flag ,since we finished processing thumbnail requests and can save the created thumbnails
                    _storeRequestsFlag.Set();
                };
            _pendingStoreRequests = new BlockKeyCollection<string, StoreThumbnailRequest>(r => r.ImageId);

            // Major version 6 and above means Vista or later. On older systems
            // CanExtractFromVideos stays false, and video requests get the empty image.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                try
                {
                    //this file has to be copied to output directory since the extractor is dependent on it.
                    _videoThumbnailExtractor = new VideoThumbnailExtractor();
                    // This is set only after the extractor is constructed successfully. A failed
                    // construction leaves video support off instead of failing the service.
                    CanExtractFromVideos = true;
                }
                catch (Exception)
                {
                    LoggerService.WriteWarning("Cannot initialize video thumbnail extractor.");
                }
            }

            _thumbnailWorker = new Thread(TaskProcessThumbnailRequests);
            // The worker is STA because it creates and encodes WPF imaging objects such as
            // BitmapImage and BmpBitmapEncoder.
            _thumbnailWorker.SetApartmentState(ApartmentState.STA);
            _thumbnailWorker.IsBackground = true;
            _thumbnailWorker.Name = "Tumbnail.Worker";
            _thumbnailWorker.Start();
        }

        /// <summary>
        /// To let Container to know if we can extract thumbnail from videos for this OS/CPU
        /// </summary>
        public bool CanExtractFromVideos { get; private set; }

        public static BitmapSource EmptyImage
        {
            get
            {
                return _emptyImage;
            }
        }

        static ThumbnailService()
        {
            CreateEmptyImage();
        }

        /// <summary>
        /// Add a container to the service. if this is the first container there for creating a worker thread to save the created thumbnails
        /// in the store so it will be persisted. when container is added to the service the container responsible for the storing of those thumbnail
        /// </summary>
        /// <param name="container">container to add to service</param>
        /// <remarks>
        /// first added container is considered to be the default one, other added containers have to be set as container when calling to extract thumbnail 
        /// </remarks>
        public void AddContainer(IThumbnailContainer container)
        {
            // A positive size is required because it becomes the height limit in GetThumbSize.
            if (container.ThumbnailSize <= 0)
            {
                throw new ArgumentException("ThumbnailSize must be grater than 0");
            }
            try
            {
                // The first container added becomes the default for requests that pass Guid.Empty.
                // Adding more containers does not replace it.
                if (_defaultContainer == null)
                {
                    // first added become the default container
                    _defaultContainer = container;
                }
                // A container with an Id that is already registered is not added again, but it can
                // still become the default if none exists.
                _containers.TryAdd(container.Id, container);
                // The store worker is started once, when the first container is added. Without any
                // container, no thumbnails are queued for storage.
                if (_containers.Count == 1)
                {
                    // first added container which means we need to create worker thread to save the created thumbnails in the store
                    _storeWorker = new Thread(TaskProcessStoreRequests);
                    _storeWorker.IsBackground = true;
                    _storeWorker.SetApartmentState(ApartmentState.STA);
                    _storeWorker.Name = "Store.Worker";
                    _storeWorker.Start();
                }
            }
            catch (Exception ex)
            {
                LoggerService.WriteError(ex);
            }
        }

        /// <summary>
        /// Request to create thumbnail from a file path and get async response in the 
        /// </summary>
        /// <param name="imagePath">path of the file</param>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="callback">callback for async response</param>
        /// <param name="outPutPath">destination path</param>
        /// <param name="sourceType">data source type</param>
        /// <returns>extraction token that listen for extraction response</returns>
        public ExtractionToken<ThumbnailExtractionResult> ExtractThumbnail(string imagePath, string imageId, Action<ThumbnailExtractionResult> callback = null, string outPutPath = null, SourceType sourceType = SourceType.Image)
        {
            return ExtractThumbnail(imagePath, Guid.Empty, imageId, callback, outPutPath, sourceType);
        }

        /// <summary>
        /// Request to create thumbnail from a file path and get async response in given callback
        /// </summary>
        /// <param name="imagePath">path of the file</param>
        /// <param name="containerId">id of the requested container</param>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="callback">callback for async response</param>
        /// <param name="outPutPath">destination path</param>
        /// <param name="sourceType">data source type</param>
        /// <returns>extraction token that listen for extraction response</returns>
        public ExtractionToken<ThumbnailExtractionResult> ExtractThumbnail(string imagePath, Guid containerId, string imageId, Action<ThumbnailExtractionResult> callback = null, string outPutPath = null, SourceType sourceType = SourceType.Image)
        {
            var token = new ExtractionToken<ThumbnailExtractionResult>(callback);
            _pendingThumbnailRequests.Add(new ThumbnailRequest(sourceType, imagePath, containerId, token, imageId, outPutPath));

            return token;
        }

        /// <summary>
        /// Request to create thumbnail from a file path and get async response in the 
        /// </summary>
        /// <param name="imageStream">path of the file</param>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="callback">callback for async response</param>
        /// <param name="outPutPath">destination path</param>
        /// <param name="sourceType">data source type</param>
        /// <returns>extraction token that listen for extraction response</returns>
        public ExtractionToken<ThumbnailExtractionResult> ExtractThumbnail(Stream imageStream, string imageId, Action<ThumbnailExtractionResult> callback = null, string outPutPath = null, SourceType sourceType = SourceType.Image)
        {
            return ExtractThumbnail(imageStream, Guid.Empty, imageId, callback, outPutPath, sourceType);
        }

        /// <summary>
        /// Request to create thumbnail from a file path and get async response in given callback
        /// </summary>
        /// <param name="imageStream">path of the file</param>
        /// <param name="containerId">id of the requested container</param>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="callback">callback for async response</param>
        /// <param name="outPutPath">destination path</param>
        /// <param name="sourceType">data source type</param>
        /// <returns>extraction token that listen for extraction response</returns>
        public ExtractionToken<ThumbnailExtractionResult> ExtractThumbnail(Stream imageStream, Guid containerId, string imageId, Action<ThumbnailExtractionResult> callback = null, string outPutPath = null, SourceType sourceType = SourceType.Image)
        {
            var token = new ExtractionToken<ThumbnailExtractionResult>(callback);
            // Null or empty streams are answered immediately with the empty image and are never
            // queued.
            if (imageStream == null || imageStream.Length == 0)
            {
                //return empty image
                token.SetResult(new ThumbnailExtractionResult(outPutPath, _emptyImage, null));
                return token;
            }

            _pendingThumbnailRequests.Add(new ThumbnailRequest(sourceType, imageStream, containerId, token, imageId, outPutPath));

            return token;
        }

        /// <summary>
        /// retrieve the thumbnail for certain item (locally created but no saved to store yet or from store)
        /// </summary>
        /// <param name="containerId">container id</param>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="image">returns the thumbnail image</param>
        /// <returns>true if found the thumbnail</returns>
        public bool TryGetThumbnail(Guid containerId, string imageId, out BitmapSource image)
        {
            image = null;
            StoreThumbnailRequest storeRequest;
            // Pending thumbnails are checked before the container, because a thumbnail that was
            // just extracted may not have been written yet.
            if (_pendingStoreRequests.TryGetValue(imageId, out storeRequest))
            {
                LoggerService.WriteDebug("TryGetThumbnail found image {0}", imageId);
                // return the locally created and not processed thumbnail
                image = CreateBitmapImage(storeRequest.ThumbnailData);
                return true;
            }
            IThumbnailContainer container;
            if (_containers.TryGetValue(containerId, out container))
            {
                // take from store
                byte[] bytes = container.GetThumbnail(imageId);
                if (bytes != null)
                {
                    image = CreateBitmapImage(bytes);
                }
                // A container with no entry for this image id results in false rather than the
                // empty image.
                return image != null;
            }
            return false;
        }

        /// <summary>
        /// retrieve the thumbnail for certain item (locally created but no saved to store yet or from store)
        /// </summary>
        /// <param name="containerId">container id</param>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="image">returns the thumbnail image</param>
        /// <returns>true if found the thumbnail</returns>
        public bool TryGetThumbnail(Guid containerId, string imageId, out byte[] image)
        {
            image = null;
            StoreThumbnailRequest storeRequest;
            if (_pendingStoreRequests.TryGetValue(imageId, out storeRequest))
            {
                LoggerService.WriteDebug("TryGetThumbnail found image {0}", imageId);
                // return the locally created and not processed thumbnail
                image = storeRequest.ThumbnailData;
                return true;
            }
            IThumbnailContainer container;
            if (_containers.TryGetValue(containerId, out container))
            {
                // take from store
                byte[] bytes = container.GetThumbnail(imageId);
                if (bytes != null)
                {
                    image = bytes;
                }
                return image != null;
            }
            return false;
        }

        /// <summary>
        /// retrieve the thumbnail for certain item from default container  (locally created but no saved to store yet or from store)
        /// </summary>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="image">returns the thumbnail image</param>
        /// <returns>true if found the thumbnail</returns>
        public bool TryGetThumbnail(string imageId, out BitmapSource image)
        {
            image = null;
            IThumbnailContainer container = _defaultContainer;
            // Without a default container there is nothing to look in, so this returns false.
            if (_defaultContainer != null)
            {
                return TryGetThumbnail(container.Id, imageId, out image);
            }
            return false;
        }

        /// <summary>
        /// retrieve the thumbnail for certain item from default container  (locally created but no saved to store yet or from store)
        /// </summary>
        /// <param name="imageId">id of the image --> used for wrapping/unwrapping from store</param>
        /// <param name="dataBytes">returns the thumbnail image</param>
        /// <returns>true if found the thumbnail</returns>
        public bool TryGetThumbnail(string imageId, out byte[] dataBytes)
        {
            dataBytes = null;
            IThumbnailContainer container = _defaultContainer;
            if (_defaultContainer != null)
            {
                return TryGetThumbnail(container.Id, imageId, out dataBytes);
            }
            return false;
        }

        /// <summary>
        /// clear all containers
        /// </summary>
        public void Clear()
        {
            foreach (Guid key in _containers.Keys)
            {
                Clear(key);
            }
        }

        /// <summary>
        /// Clears the thumbnails stored for a specific container
        /// </summary>
        /// <param name="containerId">Id of the container to clear</param>
        public void Clear(Guid containerId)
        {
            IThumbnailContainer container = GetContainerById(containerId);

            if (container == null)
            {
                throw new ArgumentException("No Container exists to clear");
            }

            container.Clear();
        }

        /// <summary>
        /// save container to URL or streem
        /// </summary>
        /// <param name="stream">stream</param>
        /// <param name="containerId">id of the requested container</param>
        public void Save(Stream stream, Guid containerId)
        {
            if (stream == null)
            {
                // sanity checks
                throw new ArgumentNullException("stream");
            }

            IThumbnailContainer container = GetContainerById(containerId);

            if (container == null)
            {
                // sanity checks
                throw new ArgumentException("No container exists.");
            }

            container.Save(stream);
        }

        /// <summary>
        /// save container to URL or streem
        /// </summary>
        /// <param name="path">destination path to save the container</param>
        /// <param name="containerId">id of the requested container</param>
        public void Save(string path, Guid containerId)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                // sanity checks
                throw new ArgumentNullException("path");
            }

            IThumbnailContainer container = GetContainerById(containerId);

            if (container == null)
            {
                // sanity checks
                throw new ArgumentException("No container exists.");
            }

            container.Save(path);
        }

        /// <summary>
        /// release all resources taken by the service
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Private Methods

        private void Dispose(bool disposing)
        {
            // Dispose blocks until every pending store request has been written. OnEmpty releases
            // the wait, and setting the store flag wakes the worker even if thumbnail requests are
            // still queued.
            if (_pendingStoreRequests.Count != 0)
            {
                LoggerService.WriteDebug("PendingStoreRequests count: {0} while disposing: {1}, Waiting for pending requests to finish ", _pendingStoreRequests.Count, disposing);
                ManualResetEvent waitForPending = new ManualResetEvent(false);
                _pendingStoreRequests.OnEmpty += () => waitForPending.Set();
                if (_pendingStoreRequests.Count == 0)
                {
                    waitForPending.Set();
                }

                // signal store worker to processing.
                _storeRequestsFlag.Set();

                // wait till both store and thumbnails are done processing
                waitForPending.WaitOne();
                LoggerService.WriteDebug("PendingStoreRequests count: {0}, finished waiting starting disposing", _pendingStoreRequests.Count);
            }
            if (disposing)
            {
                if (_videoThumbnailExtractor != null)
                {
                    try
                    {
                        _videoThumbnailExtractor.Dispose();
                    }
                    catch
                    {
                    }
                }
                if (_pendingStoreRequests.Count != 0)
                {
                    LoggerService.WriteError("PendingStoreRequests after wait while disposing. count: {0}", _pendingStoreRequests.Count);
                }
                // Marking both collections completed and setting the flag lets the worker loops
                // run through to their exit on a null item.
                _pendingStoreRequests.IsCompleted = true;
                _pendingThumbnailRequests.IsCompleted = true;
                _storeRequestsFlag.Set();
            }
        }

        private IThumbnailContainer GetContainerById(Guid id)
        {
            IThumbnailContainer container = _defaultContainer;
            // Guid.Empty selects the default container. If no container was ever added, this
            // returns null, and Clear and Save then throw ArgumentException.
            if (id != Guid.Empty && !_containers.TryGetValue(id, out container))
            {
                throw new ArgumentException("Cant find container with given the id");
            }
            return container;
        }

        /// <summary>
        /// Extract thumbnail from given type of source
        /// </summary>
        /// <param name="type">source type</param>
        /// <param name="file">path of the source</param>
        /// <param name="size">size of he thumbnail</param>
        /// <returns>extracted thumbnail</returns>
        private Stream ExtractThumbnail(SourceType type, string file, int size)
        {
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // An empty file gives null, which the callers turn into the empty image.
                if (stream.Length == 0) return null;
                return ExtractThumbnail(type, stream, size);
            }
        }

        /// <summary>
        /// Extract thumbnail from given type of source
        /// </summary>
        /// <param name="type">source type</param>
        /// <param name="stream">stream of the source</param>
        /// <param name="size">size of he thumbnail</param>
        /// <returns>extracted thumbnail</returns>
        private Stream ExtractThumbnail(SourceType type, Stream stream, int size)
        {
            if (stream == null || stream.Length == 0)
            {
                return null;
            }

            Image image;
            if (type == SourceType.Image)
            {
                image = Image.FromStream(stream);
            }
            else
            {
                if (CanExtractFromVideos == false)
                {
                    // When video extraction is unavailable, an empty stream is returned instead of
                    // null. In a container this yields a zero-length byte array that is stored
                    // like any other result.
                    return new MemoryStream();
                }

                //take from Movie
                BitmapSource source = _videoThumbnailExtractor.GetThumbnail(stream);
                if (source == null)
                {
                    return new MemoryStream();
                }

                image = BitmapFromSource(source);
            }

            var thumbSize = GetThumbSize(image.Width, image.Height, size);

            // GetThumbnailImage requires an abort callback. Returning false means the operation is
            // never aborted.
            var newImage = image.GetThumbnailImage(thumbSize.Width, thumbSize.Height, () => false, IntPtr.Zero);

            var imageStream = new MemoryStream();
            // The thumbnail keeps the encoding of the source image. Video frames pass through
            // BitmapFromSource first, so their format comes from that Bitmap.
            newImage.Save(imageStream, image.RawFormat);
            newImage.Dispose();
            image.Dispose();
            return imageStream;
        }

        /// <summary>
        /// convert one type of image object to another
        /// </summary>
        /// <param name="bitmapsource">source image object</param>
        /// <returns>destination image object</returns>
        private Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            Bitmap bitmap;
            using (MemoryStream outStream = new MemoryStream())
            {
                var encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapsource));
                encoder.Save(outStream);
                bitmap = new Bitmap(new MemoryStream(outStream.ToArray()));
            }
            return bitmap;
        }

        /// <summary>
        /// handle extraction request when no containers exists
        /// </summary>
        /// <param name="request">extraction request</param>
        private void ProcessRequestNoContainer(ThumbnailRequest request)
        {
            ThumbnailExtractionResult result;
            try
            {
                // With no containers, the fixed size of 80 is used and nothing is kept for later
                // lookups.
                using (Stream data = request.Data == null ? ExtractThumbnail(request.SourceType, request.Path, DefaultThumbnailSize) : ExtractThumbnail(request.SourceType, request.Data, DefaultThumbnailSize))
                {
                    if (data == null)
                    {
                        //return empty image
                        result = new ThumbnailExtractionResult(request.OutputPath, _emptyImage);
                    }
                    else
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // The thumbnail stream was just written, so it is rewound before
                            // copying.
                            data.Position = 0;
                            data.CopyTo(ms);
                            result = CreateResult(ms.ToArray(), request.OutputPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //ExtractThumbnail may throw invalid file exception, Stream is empty, Image.FromSteam fails, etc.
                result = new ThumbnailExtractionResult(request.OutputPath, _emptyImage, ex);
            }
            request.Token.SetResult(result);
        }

        /// <summary>
        /// handle extraction request where a container exists
        /// </summary>
        /// <param name="request">extraction request</param>
        /// <param name="container">container that handle this request</param>
        private void ProcessRequestInContainer(ThumbnailRequest request, IThumbnailContainer container)
        {
            ThumbnailExtractionResult result;
            try
            {
                //first check the container to see maybe we already have the thumbnail (when container is clone of other container)
                byte[] existing = container.GetThumbnail(request.ImageId);
                if (existing == null)
                {
                    // need to create new thumbnail
                    Stream data = request.Data == null ? ExtractThumbnail(request.SourceType, request.Path, container.ThumbnailSize) : ExtractThumbnail(request.SourceType, request.Data, container.ThumbnailSize);
                    if (data != null)
                    {
                        var image = new byte[data.Length];
                        data.Seek(0, SeekOrigin.Begin);
                        data.Read(image, 0, image.Length);
                        result = CreateResult(image, request.OutputPath);
                        _pendingStoreRequests.Add(new StoreThumbnailRequest(request.ImageId, container.Id, image));
                    }
                    else
                    {
                        result = new ThumbnailExtractionResult(null, _emptyImage, new EmptyImageException());
                        // An empty byte array is queued on purpose. Once stored, a later request
                        // for the same image id finds a zero-length entry and gets the empty image
                        // without trying to extract again.
                        _pendingStoreRequests.Add(new StoreThumbnailRequest(request.ImageId, container.Id, new byte[0]));
                    }
                }
                else
                {
                    // can reuse thumbnail (used for ShareStore)
                    if (existing.Length > 0)
                    {
                        using (var output = new MemoryStream())
                        {
                            output.Write(existing, 0, existing.Length);
                            result = CreateResult(output.ToArray(), request.OutputPath);
                        }
                    }
                    else
                    {
                        result = new ThumbnailExtractionResult(null, _emptyImage, new EmptyImageException());
                    }
                }
            }
            catch (Exception ex)
            {
                //return empty image
                result = new ThumbnailExtractionResult(request.OutputPath, _emptyImage, ex);
            }
            request.Token.SetResult(result);
        }

        /// <summary>
        /// Handle "create thumbnail" request - worker thread
        /// </summary>
        private void TaskProcessThumbnailRequests()
        {
            while (true)
            {
                //get next request to process
                var next = _pendingThumbnailRequests.GetNext();
                if (next == null)
                {
                    //no more requests, close worker.
                    break;
                }
                //first reset store event flag.
                _storeRequestsFlag.Reset();
                // A cancelled request gets no result at all.
                if (next.Token.IsCanceled)
                {
                    continue;
                }

                // Video requests are answered with the empty image and no exception when the
                // extractor is unavailable.
                if (next.SourceType == SourceType.Video && !CanExtractFromVideos)
                {
                    //cannot extract thumbnails from videos, sorry.
                    var result = new ThumbnailExtractionResult(next.OutputPath, _emptyImage);
                    next.Token.SetResult(result);
                    continue;
                }

                // The check is on the container count, not the default container. Once any
                // container exists, requests go through the store path.
                if (_containers.Count == 0)
                {
                    //no containers perform old behavior
                    ProcessRequestNoContainer(next);
                    continue;
                }
             
                try
                {
                    //see if ths thumbnail was already created (and not saved yet)
                    StoreThumbnailRequest storeRequest;
                    // A thumbnail extracted earlier but not yet written to its container is served
                    // from the pending store requests. Without this check, the same image id would
                    // be extracted twice and queued for storage twice.
                    if (_pendingStoreRequests.TryGetValue(next.ImageId, out storeRequest))
                    {
                        //return the locally created and not processed thumbnail
                        var res = CreateResult(storeRequest.ThumbnailData, next.OutputPath);
                        next.Token.SetResult(res);
                        continue;
                    }
                    // find the right container to insert to
                    IThumbnailContainer container = _defaultContainer;
                    // A request naming an unknown container is logged and dropped, and its token
                    // gets no result.
                    if (next.ContainerId != Guid.Empty && !_containers.TryGetValue(next.ContainerId, out container))
                    {
                        //log not found exception and continue to next request
                        LoggerService.WriteError("Cant find container with given the id");
                        continue;
                    }
                    //process request in given container
                    ProcessRequestInContainer(next, container);
                }
                catch (Exception ex)
                {
                    // some error log and return empty image
                    LoggerService.WriteError("Failed process thumbnail request, error: {0}", ex);
                    var res = new ThumbnailExtractionResult(next.OutputPath, _emptyImage, ex);
                    next.Token.SetResult(res);
                }
            }
        }

        /// <summary>
        /// create new Extraction result
        /// </summary>
        /// <param name="image">image</param>
        /// <param name="imageData">thumbnail data</param>
        /// <param name="outputPath">optional output path</param>
        /// <returns>extraction reuest result</returns>
        private static ThumbnailExtractionResult CreateResult(BitmapSource image, byte[] imageData, string outputPath = null)
        {
            Exception ex = null;
            // A file is written only when an output path is given and there is data. An empty
            // image is never written to disk.
            if (outputPath != null && imageData != null && imageData.Length > 0)
            {
                try
                {
                    using (var file = File.Create(outputPath))
                    {
                        file.Write(imageData, 0, imageData.Length);
                    }
                }
                catch (Exception result)
                {
                    // A write failure does not discard the thumbnail. It is returned together with
                    // the exception.
                    ex = result;
                }
            }
            return new ThumbnailExtractionResult(outputPath, image, imageData, ex);
        }

        /// <summary>
        /// create new Extraction result
        /// </summary>
        /// <param name="image">thumbnail data</param>
        /// <param name="outputPath">optional output path</param>
        /// <returns>extraction reuest result</returns>
        private ThumbnailExtractionResult CreateResult(byte[] image, string outputPath = null)
        {
            var src = CreateBitmapImage(image);
            return CreateResult(src, image, outputPath);
        }

        /// <summary>
        /// calculate size for thumbnail
        /// </summary>
        /// <param name="width">original image width</param>
        /// <param name="height">original image height</param>
        /// <param name="containerHeight">container height</param>
        /// <returns>size for thumbnail to be in the container</returns>
        private static Size GetThumbSize(int width, int height, int containerHeight)
        {
            // Clamping to at least 1 keeps the divisor in the ratio above from being zero.
            int newWidth = Math.Max(1, width);
            int newHeigth = Math.Max(1, height);
            // Only height is limited, and the width keeps the ratio. For example, 400x200 with
            // size 80 gives 160x80, while 100x50 stays 100x50. Width is never less than 1.
            if (height > containerHeight)
            {
                // resize keep ratio
                newWidth = Math.Max(1, containerHeight * width / newHeigth);
                newHeigth = containerHeight;
            }
            return new Size(newWidth, newHeigth);
        }

        /// <summary>
        /// Handle "store thumbnail" request - worker thread
        /// </summary>
        private void TaskProcessStoreRequests()
        {
            LoggerService.WriteDebug("TaskProcessStoreRequests created");
            while (true)
            {
                //wait for event flag since we have a lot of request and we don't want to write them all separately
                _storeRequestsFlag.WaitOne();
                //fire all store requests save the thumbnail to store
                //can be use callback to dispose thubnail since created twice and don't named by id
                StoreThumbnailRequest next;
                lock (_pendingStoreRequests)
                {
                    // A null from Peek ends the store worker. Dispose marks the collections
                    // completed and sets the flag so the worker wakes up to see this.
                    next = _pendingStoreRequests.Peek();
                }
                if (next == null)
                {
                    //no more requests, close worker.
                    break;
                }
                try
                {
                    IThumbnailContainer container;
                    //see if can save the tumbnail in the store
                    if (!_containers.TryGetValue(next.ContainerId, out container))
                    {
                        // else log not found exception and continue to next request
                        LoggerService.WriteError("Cant find container with given the id");
                        continue;
                    }

                    container.AddThumbnail(next.ImageId, next.ThumbnailData);
                }
                catch (Exception ex)
                {
                    LoggerService.WriteError("Failed to store thumbnail, error: {0}", ex);
                }
                // The request is removed only after AddThumbnail has run, and also after it has
                // failed. Until then, TryGetThumbnail and the extraction worker can still read the
                // data from the pending collection, so there is no window in which the thumbnail
                // is in neither place.
                _pendingStoreRequests.Remove(next);
                next.Dispose();
            }
        }

        /// <summary>
        /// create BitmapSource from byte array
        /// </summary>
        /// <param name="bytes">array of bytes represent the bitmap</param>
        /// <returns>new image</returns>
        public static BitmapSource CreateBitmapImage(byte[] bytes)
        {
            // Null input gives null, and decoding errors are logged and also give null, so callers
            // must handle a null image.
            if (bytes == null)
            {
                return null;
            }
            try
            {
                using (var stream = new MemoryStream(bytes))
                {
                    return CreateBitmapImage(stream);
                }
            }
            catch (Exception e)
            {
                LoggerService.WriteError("Failed to create thumbnail, error: {0}", e);
            }
            return null;
        }

        /// <summary>
        /// create BitmapSource from Memory Stream
        /// </summary>
        /// <param name="stream">stream</param>
        /// <returns>new image</returns>
        public static BitmapSource CreateBitmapImage(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            try
            {
                var result = new BitmapImage();
                stream.Seek(0, SeekOrigin.Begin);
                result.BeginInit();
                result.StreamSource = stream;
                result.CreateOptions = BitmapCreateOptions.None;
                // OnLoad reads the whole stream during EndInit, so the caller may dispose the
                // stream afterwards. Freeze makes the image usable from threads other than the
                // worker that created it.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
                result.Freeze();
                return result;
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("Failed to create thumbnail, error: {0}", ex);
            }
            return null;
        }

        /// <summary>
        /// createthumbnail image
        /// </summary>
        /// <param name="data">imgae</param>
        /// <param name="width">width of image</param>
        /// <param name="height">height of image</param>
        /// <returns>thumbnail image</returns>
        private static BitmapImage CreateThumbnailImage(Stream data, int width, int height)
        {
            // Stream.Null is treated like a missing stream.
            if (data == null || data == Stream.Null)
            {
                return null;
            }
            try
            {
                var res = new BitmapImage();
                data.Seek(0, SeekOrigin.Begin);
                res.BeginInit();

                //resize keeping original aspect ratio
                if (height > 0)
                {
                    res.DecodePixelHeight = height;
                }
                if (width > 0)
                {
                    res.DecodePixelWidth = width;
                }

                res.StreamSource = data;
                res.CreateOptions = BitmapCreateOptions.None;
                res.CacheOption = BitmapCacheOption.OnLoad;
                // To save significant application memory, set the DecodePixelWidth or  
                // DecodePixelHeight of the BitmapImage value of the image source to the desired 
                // height or width of the rendered image. If you don't do this, the application will 
                // cache the image as though it were rendered as its normal size rather then just 
                // the size that is displayed. 
                res.EndInit();
                res.Freeze();
                return res;
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("Failed to create thumbnail, error: {0}", ex);
            }
            return null;
        }

        /// <summary>
        /// create default image in 1*1 pix used in error cases
        /// </summary>
        private static void CreateEmptyImage()
        {
            byte[] pixels = new byte[1];

            List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
            colors.Add(System.Windows.Media.Colors.White);

            var palette = new System.Windows.Media.Imaging.BitmapPalette(colors);

            // Indexed1 with a stride of 1 means one byte holds the single pixel. The all-zero byte
            // selects palette entry 0, which is white.
            var res = System.Windows.Media.Imaging.BitmapSource.Create(1, 1, 96, 96, System.Windows.Media.PixelFormats.Indexed1, palette, pixels, 1);

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Frames.Add(BitmapFrame.Create(res));
                encoder.Save(ms);
                // The 1x1 JPEG is decoded back into a frozen BitmapImage. This image is shared by
                // every failure result.
                _emptyImage = CreateThumbnailImage(ms, 1, 1);
            }
        }
        #endregion
    }
}
