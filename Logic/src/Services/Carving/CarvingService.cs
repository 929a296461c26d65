using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Data;
using Logic.Services.Project;
using Services.Logger;

namespace Logic.Services.Carving
{
    /// <summary>
    /// Keeps at most one carver per project, an images carver or a strings carver. A carver is
    /// added when a carving run is asked for and removed when its run ends (done, failed or
    /// cancelled); both moments are announced, the removal on the carver's worker thread.
    /// </summary>
    public static class CarvingService
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<ProjectState, object> _carvers = new Dictionary<ProjectState, object>();

        public static event Action<ProjectState, ImagesCarver> ImageCarverAdded;
        public static event Action<ProjectState, ImagesCarver> ImageCarverRemoved;
        public static event Action<ProjectState, StringsCarver> StringCarverAdded;
        public static event Action<ProjectState, StringsCarver> StringCarverRemoved;

        public static bool CarverExists(ProjectState projectState)
        {
            lock (_sync)
            {
                return projectState != null && _carvers.ContainsKey(projectState);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the project already has a carver.
        /// </summary>
        public static ImagesCarver AddImagesCarver(ProjectState projectState, ImageCarvingScanType scanType)
        {
            var carver = new ImagesCarver(projectState, scanType);
            Add(projectState, carver);
            var handler = ImageCarverAdded;
            if (handler != null)
            {
                handler(projectState, carver);
            }
            return carver;
        }

        /// <summary>
        /// Throws InvalidOperationException when the project already has a carver.
        /// </summary>
        public static StringsCarver AddStringsCarver(ProjectState projectState)
        {
            var carver = new StringsCarver(projectState);
            Add(projectState, carver);
            var handler = StringCarverAdded;
            if (handler != null)
            {
                handler(projectState, carver);
            }
            return carver;
        }

        internal static void RemoveCarver(ProjectState projectState, ImagesCarver carver)
        {
            if (Remove(projectState, carver))
            {
                var handler = ImageCarverRemoved;
                if (handler != null)
                {
                    handler(projectState, carver);
                }
            }
        }

        internal static void RemoveCarver(ProjectState projectState, StringsCarver carver)
        {
            if (Remove(projectState, carver))
            {
                var handler = StringCarverRemoved;
                if (handler != null)
                {
                    handler(projectState, carver);
                }
            }
        }

        /// <summary>
        /// Runs a carver's work on a worker thread, cancelled by the carver's token or by closing
        /// the project; a cancel or a failure is logged. When it ends, removed takes the carver
        /// out of the service.
        /// </summary>
        internal static void Run(ProjectState projectState, CancellationToken carverToken, string name, Action<CancellationToken> work, Action removed)
        {
            var token = CancellationTokenSource.CreateLinkedTokenSource(carverToken, ProjectTaskCancellationService.GetToken(projectState)).Token;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    work(token);
                }
                catch (OperationCanceledException)
                {
                    ServiceLog.Info(name + " cancelled.");
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                }
                finally
                {
                    removed();
                }
            }, token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        private static void Add(ProjectState projectState, object carver)
        {
            if (projectState == null)
            {
                throw new ArgumentNullException("projectState");
            }
            lock (_sync)
            {
                if (_carvers.ContainsKey(projectState))
                {
                    throw new InvalidOperationException("The project is already being carved.");
                }
                _carvers.Add(projectState, carver);
            }
        }

        private static bool Remove(ProjectState projectState, object carver)
        {
            lock (_sync)
            {
                object current;
                if (projectState == null || !_carvers.TryGetValue(projectState, out current) || !ReferenceEquals(current, carver))
                {
                    return false;
                }
                return _carvers.Remove(projectState);
            }
        }
    }
}
