using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Logic.Services.FileLoad;
using USBDumperNS;
using WPFComponents.Services.USBDumper.Controller.EventsArgs;
using WPFComponents.Workspace.Command;
using Zalvetor.Common.Services.Common.Ufd;
using Failure = WPFComponents.Services.USBDumper.Controller.ValidationFailure;

namespace WPFComponents.Services.USBDumper.Controller
{
    /// <summary>
    /// Runs USBDumperDialog's jobs: lists the physical disks through the dumper engine, keeps the
    /// target folder, checks a dump request, dumps the disk into a dated folder under the target
    /// with a .ufd file beside the image, and reports state, progress, time and the end to the view.
    /// </summary>
    internal class USBDumperController
    {
        private readonly DiskDumper _dumper = new DiskDumper();
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private DiskInformation[] _disks = new DiskInformation[0];
        private Timer _stopperTimer;
        private string _targetPath;
        private volatile bool _stopRequested;

        public event Action<PhysicalDisksUpdatedEventArgs> PhysicalDisksUpdated;
        public event Action<TargetPathUpdatedEventArgs> TargetPathUpdated;
        public event Action<DumpStateChangedEventArgs> DumpStateChanged;
        public event Action<UpdateProgressEventArgs> UpdateProgress;
        public event Action<StartDumpEventArgs> DumpStarting;
        public event Action<TimeSpan> StopperTick;
        public event Action<ErrorOccurredEventArgs> ErrorOccurred;
        public event Action<DumpCompletedEventArgs> DumpCompleted;
        public event Action DumperAborted;
        public event Action CloseView;
        public event Action<ValidationFailureEventArgs> ValidationFailure;

        /// <summary>
        /// The folder the dumps go under; each change is told to the view.
        /// </summary>
        public string TargetPath
        {
            get { return _targetPath; }
            set
            {
                _targetPath = value;
                Raise(TargetPathUpdated, new TargetPathUpdatedEventArgs(value));
            }
        }

        public bool DuringDump { get; private set; }

        /// <summary>
        /// The time the last (or current) dump has taken.
        /// </summary>
        public TimeSpan TotalElapsedTime
        {
            get { return _stopwatch.Elapsed; }
        }

        /// <summary>
        /// Starts with My Documents as the target and lists the disks.
        /// </summary>
        public void Initialize()
        {
            TargetPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            UpdatePhysicalDisks();
        }

        public void UpdatePhysicalDisks()
        {
            _disks = _dumper.GetPhysicalDisks();
            Raise(PhysicalDisksUpdated, new PhysicalDisksUpdatedEventArgs(_disks));
            if (!DuringDump)
            {
                Raise(DumpStateChanged, new DumpStateChangedEventArgs(_disks.Length == 0 ? USBDumperState.NoDrivesFound : USBDumperState.Original));
            }
        }

        /// <summary>
        /// Checks the request (target path, disk still attached, room for the whole disk), then
        /// dumps the disk into TargetPath\(Mass Storage Dump|GPS Dump)\(date time)\ and writes the
        /// .ufd file that opens it. Runs on the caller's thread until the dump ends.
        /// </summary>
        public void StartDump(Guid diskGuid, USBDumpTypes dumpType)
        {
            var disk = _dumper.GetPhysicalDisks().FirstOrDefault(d => d.Guid == diskGuid);
            var failure = Validate(disk);
            if (failure != null)
            {
                Raise(ValidationFailure, new ValidationFailureEventArgs(failure.Value));
                return;
            }

            bool massStorage = dumpType == USBDumpTypes.MassStorageDevice;
            string folder = Path.Combine(Path.GetFullPath(TargetPath),
                                         massStorage ? Consts.MASS_STORAGE_FOLDER_NAME : Consts.GPS_FOLDER_NAME,
                                         DateTime.Now.ToString(Consts.OUTPUT_PATH_FORMAT));
            string dumpFile = Path.Combine(folder, massStorage ? Consts.DUMP_NAME : Consts.GPS_DUMP_NAME);

            _stopRequested = false;
            DuringDump = true;
            Raise(DumpStateChanged, new DumpStateChangedEventArgs(USBDumperState.DuringDump));
            Raise(DumpStarting, new StartDumpEventArgs(dumpType));
            _stopwatch.Reset();
            _stopwatch.Start();
            _stopperTimer = new Timer(_ => Raise(StopperTick, _stopwatch.Elapsed), null, 1000, 1000);
            try
            {
                Directory.CreateDirectory(folder);
                bool completed = _dumper.Dump(diskGuid, dumpFile,
                    (sector, done, total) => Raise(UpdateProgress, new UpdateProgressEventArgs(sector, done, total)),
                    () => _stopRequested);
                EndTiming();
                if (!completed)
                {
                    Raise(DumperAborted);
                    return;
                }
                string ufdPath = Path.ChangeExtension(dumpFile, ".ufd");
                var image = new ImageData { Image = Path.GetFileNameWithoutExtension(dumpFile), Path = dumpFile, UfdType = UfdType.Binary };
                new UfdService().CreateUfdFile(GetDeviceName(dumpType), disk.Name, "USB", "Physical", new[] { image }, ufdPath);
                Raise(DumpCompleted, new DumpCompletedEventArgs(ufdPath));
            }
            catch (Exception ex)
            {
                EndTiming();
                Raise(ErrorOccurred, new ErrorOccurredEventArgs(ex.Message));
            }
            finally
            {
                DuringDump = false;
                Raise(DumpStateChanged, new DumpStateChangedEventArgs(_disks.Length == 0 ? USBDumperState.NoDrivesFound : USBDumperState.Original));
            }
        }

        /// <summary>
        /// Asks a running dump to stop; the engine ends at its next block and DumperAborted follows.
        /// </summary>
        public void Stop()
        {
            _stopRequested = true;
        }

        /// <summary>
        /// The view is closing: a running dump is stopped.
        /// </summary>
        public void Close()
        {
            Stop();
        }

        /// <summary>
        /// Opens the dump's .ufd file in the program and closes the dumper.
        /// </summary>
        public void LoadFile(string ufdFilePath)
        {
            var descriptor = FileLoadService.GetLoaderDescriptor(ufdFilePath);
            if (descriptor != null)
            {
                new OpenFileCommand(ufdFilePath, descriptor.Guid).Run();
            }
            Raise(CloseView);
        }

        private Failure? Validate(DiskInformation disk)
        {
            string fullPath;
            try
            {
                if (string.IsNullOrWhiteSpace(TargetPath) || !Path.IsPathRooted(TargetPath))
                {
                    return Failure.InvalidTargetPath;
                }
                fullPath = Path.GetFullPath(TargetPath);
            }
            catch (Exception)
            {
                return Failure.InvalidTargetPath;
            }
            if (disk == null)
            {
                return Failure.CantFindSelectedDisk;
            }
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(fullPath));
                if ((ulong)drive.AvailableFreeSpace < disk.TotalSizeInBytes)
                {
                    return Failure.NotEnoughSpaceOnTargetPath;
                }
            }
            catch (Exception)
            {
                return Failure.InvalidTargetPath;
            }
            return null;
        }

        private static string GetDeviceName(USBDumpTypes dumpType)
        {
            switch (dumpType)
            {
                case USBDumpTypes.TomTomGPS:
                    return Consts.TOMTOM_DEVICE_NAME;
                case USBDumpTypes.GarminGPS:
                    return Consts.GARMIN_DEVICE_NAME;
                case USBDumpTypes.MioGPS:
                    return Consts.MIO_DEVICE_NAME;
                default:
                    return Consts.GENERIC_FAT_DUMP;
            }
        }

        private void EndTiming()
        {
            _stopwatch.Stop();
            if (_stopperTimer != null)
            {
                _stopperTimer.Dispose();
                _stopperTimer = null;
            }
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private static void Raise<T>(Action<T> handler, T args)
        {
            if (handler != null)
            {
                handler(args);
            }
        }
    }
}
