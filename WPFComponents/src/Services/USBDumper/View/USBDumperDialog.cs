/*
 * Lets the user pick a connected disk and a target folder, start or stop a dump through
 * USBDumperController, and watch its progress and elapsed time. The constructor builds the
 * controls, subscribes to drive arrival and removal and to every controller event, then
 * initializes the controller. The dump runs on a background delegate, so most handlers first
 * re-invoke themselves on the form's thread before touching controls. Closing during a dump takes
 * two steps: the first close is cancelled and the controller is closed, then the abort event
 * closes the form. _controller and isAbortedStarted are the state shared across these steps.
 */
using System.Windows.Forms;
using Common.Resources;
using Components.AutoStrings;
using Components.TwoModeButton;
using Services.Messages;
using WPFComponents.Interactive;
using WPFComponents.Services.USBDumper.Controller;
using WPFComponents.Services.USBDumper.Controller.EventsArgs;
using WPFComponents.Services.USBDumper.Util;
using WPFComponents.Workspace;

namespace WPFComponents.Services.USBDumper.View
{
    public class USBDumperDialog : AutoStringsForm
    {
        /// <summary>
        /// Not readonly because FormClosing sets it to null once a close during a dump has begun;
        /// OnDeviceChange checks for that null before use.
        /// </summary>
        private USBDumperController _controller;
        /// <summary>
        /// Raises DeviceArrived and DeviceRemoved, and both are routed to OnDeviceChange to refresh
        /// the disk list.
        /// </summary>
        private readonly DriveDetector _driverDetector;
        /// <summary>
        /// One folder browser is reused for every click of the choose-path button; its SelectedPath
        /// is reset before each showing.
        /// </summary>
        private readonly FolderBrowserDialog _selectedFolderDialog;
        /// <summary>
        /// Set on the first close attempt during a dump, so that the later DumperAborted event
        /// closes the form and FormClosing does not cancel that second close.
        /// </summary>
        private bool isAbortedStarted;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private ListBox listBoxDisks;
        private TwoModeButtonControl buttonStart;
        private Label labelTargetPath;
        private TextBox textBoxTargetPath;
        private Button buttonChooseTargetPath;
        private ProgressBar progressBar;
        private Button buttonRefresh;
        private Label label1;
        private Label label2;
        private Label labelInfo;
        private Label labelDownloadSize;
        private Label labelTotalTime;

        public USBDumperDialog()
        {
            _selectedFolderDialog = new FolderBrowserDialog { ShowNewFolderButton = true };

            // InitializeComponent must run before InitializeForm, which works on buttonStart.
            InitializeComponent();
            InitializeForm();
            _controller = new USBDumperController();
            _driverDetector = new DriveDetector();
            _driverDetector.DeviceArrived += OnDeviceChange;
            _driverDetector.DeviceRemoved += OnDeviceChange;
            _controller.PhysicalDisksUpdated += OnPhysicalDrivesUpdated;
            _controller.TargetPathUpdated += OnTargetPathUpdated;
            _controller.DumpStateChanged += OnDumpStateChanged;
            _controller.UpdateProgress += OnUpdateProgress;
            _controller.DumpStarting += OnDumpStarting;
            _controller.StopperTick += OnStopperTick;
            _controller.ErrorOccurred += OnErrorOccurred;
            _controller.DumpCompleted += OnDumperCompleted;
            _controller.DumperAborted += OnDumpAborted;
            _controller.CloseView += Close;
            _controller.ValidationFailure += OnValidationFailure;
            // Called only after every handler is subscribed, so any events raised while
            // initializing reach the form.
            _controller.Initialize();
        }

        private void OnDeviceChange(object sender, DriveDetectorEventArgs e)
        {
            // The detector stays subscribed after FormClosing nulls the controller, so a device
            // change can arrive with no controller.
            if (_controller != null)
            {
                _controller.UpdatePhysicalDisks();
            }
        }

        private void OnValidationFailure(ValidationFailureEventArgs eventArgs)
        {
            // Off the UI thread, Invoke runs this same method synchronously on the form's thread
            // and returns. The re-entered call sees InvokeRequired false and shows the message.
            if (InvokeRequired)
            {
                Invoke(new System.Action<ValidationFailureEventArgs>(OnValidationFailure), eventArgs);
                return;
            }
            Prompts.ActivatePAWindow();
            // Dictionary lookup; a failure kind with no entry in ValidationFailureToMessage throws
            // KeyNotFoundException.
            MessageService.Show(WorkspaceManager.MainWindowWin32,
                                Consts.ValidationFailureToMessage[eventArgs.ValidationFailure],
                      ResourceService.GetString("GlobalError"),
                      MessageInput.Ok, MessageType.Error, MessageInput.None);
        }

        private void OnDumpAborted()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(OnDumpAborted));
                return;
            }

            // True only when the user tried to close during the dump. This Close passes
            // FormClosing because the flag is already set.
            if (isAbortedStarted)
            {
                Close();
            }

            // Still runs after Close; FinishDump returns early if the form is already disposed.
            FinishDump(ResourceService.GetString(StringResources.ClientServicesUSBDumperDumpAbortedTime));
        }

        private void OnDumperCompleted(DumpCompletedEventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<DumpCompletedEventArgs>(OnDumperCompleted), eventArgs);
                return;
            }

            FinishDump(ResourceService.GetString(StringResources.ClientServicesUSBDumperDumpCompleteTime));
            // The status text is updated first. If the user answers Yes, the dump file path from
            // the event is passed back to the controller to load.
            if (MessageService.Show(ResourceService.GetString(StringResources.ClientServicesUSBDumperOpenDump),
                  ResourceService.GetString(StringResources.ClientServicesUSBDumperOpenDumpTitle),
                      MessageInput.YesNo, MessageType.Question) == MessageResponse.Yes)
            {
                _controller.LoadFile(eventArgs.UFDFilePath);
            }
        }

        private void OnErrorOccurred(ErrorOccurredEventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<ErrorOccurredEventArgs>(OnErrorOccurred), eventArgs);
                return;
            }

            Prompts.ActivatePAWindow();
            labelInfo.Text = ResourceService.GetString(StringResources.ClientServicesUSBDumperErrorWhileDumping);
            // The error from the event is formatted into a localized template, so the dialog shows
            // both the explanation and the details.
            string exception = ResourceService.GetString(StringResources.ClientServicesUSBDumperErrorWhileDumpingFormatted, eventArgs.Error);
            MessageService.Show(WorkspaceManager.MainWindowWin32, exception, ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error, MessageInput.None);
        }

        private void OnStopperTick(System.TimeSpan elapsedTime)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<System.TimeSpan>(OnStopperTick), elapsedTime);
                return;
            }
            // Uses TimeSpan.Hours, which excludes whole days, so 1 day 2 h 5 min 3 s shows as
            // 02:05:03.
            labelTotalTime.Text = string.Format("{0:00}:{1:00}:{2:00}", elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds);
        }

        private void OnDumpStarting(StartDumpEventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<StartDumpEventArgs>(OnDumpStarting), eventArgs);
                return;
            }

            // The three GPS types share one status string. Any value not listed here, None
            // included, throws ArgumentOutOfRangeException.
            switch (eventArgs.SelectedUSBDumpType)
            {
                case USBDumpTypes.MassStorageDevice:
                    labelInfo.Text = ResourceService.GetString(StringResources.ClientServicesUSBDumperDumping);
                    break;

                case USBDumpTypes.TomTomGPS:
                case USBDumpTypes.GarminGPS:
                case USBDumpTypes.MioGPS:
                    labelInfo.Text = ResourceService.GetString(StringResources.ClientServicesUSBDumperDumpingTomTom);
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void OnUpdateProgress(UpdateProgressEventArgs eventArgs)
        {
            // Checked before marshalling, so progress arriving while the form is being disposed is
            // dropped rather than invoked.
            if (Disposing)
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke(new System.Action<UpdateProgressEventArgs>(OnUpdateProgress), eventArgs);
                return;
            }

            // ProgressBar.Value throws ArgumentOutOfRangeException when Percentage lies outside
            // the bar's Minimum..Maximum, which is 0..100 by default.
            progressBar.Value = eventArgs.Percentage;

            // Decimal megabytes with two places; for example 52428800 of 104857600 bytes at 50
            // shows "52.43MB / 104.86MB (50%)".
            labelDownloadSize.Text = string.Format("{0:F2}MB / {1:F2}MB ({2}%)",
                                                              eventArgs.TotalBytesDownloaded / 1000000.0,
                                                              eventArgs.TotalBytes / 1000000.0,
                                                              eventArgs.Percentage);
        }

        private void OnDumpStateChanged(DumpStateChangedEventArgs eventArgs)
        {
            // SetUIState does its own marshalling to the UI thread.
            SetUIState(eventArgs.State);
        }

        private void OnTargetPathUpdated(TargetPathUpdatedEventArgs eventArgs)
        {
            // Mirrors the controller's path into the text box. OnButtonStartClick copies the text
            // box back before each start, so manual edits take effect.
            textBoxTargetPath.Text = eventArgs.TargetPath;
        }

        private void OnPhysicalDrivesUpdated(PhysicalDisksUpdatedEventArgs eventArgs)
        {
            DisplayableDiskInformation[] displayableDisks = GetDisplayableDiskInformation(eventArgs.DiskInformations);
            InitializeDisksListBox(displayableDisks);


        }

        /// <summary>
        /// Converts each disk to a list entry that keeps its Guid, so the selection maps back to
        /// the disk. Size is in binary gigabytes: 16000000000 bytes gives about 14.90; the number's
        /// formatting depends on the resource template.
        /// </summary>
        private DisplayableDiskInformation[] GetDisplayableDiskInformation(USBDumperNS.DiskInformation[] diskInformation)
        {
            DisplayableDiskInformation[] displayableDiskInfo = new DisplayableDiskInformation[diskInformation.Length];
            for (int i = 0; i < diskInformation.Length; i++)
            {
                USBDumperNS.DiskInformation info = diskInformation[i];
                string displayString = string.Format(ResourceService.GetString(StringResources.ClientServicesUSBDumperDiskInfo),
                                                     info.Name, (info.TotalSizeInBytes / System.Math.Pow(1024, 3)));
                displayableDiskInfo[i] = new DisplayableDiskInformation(displayString, info.Guid);
            }
            return displayableDiskInfo;
        }

        private void InitializeDisksListBox(DisplayableDiskInformation[] displayableDisks)
        {
            listBoxDisks.Items.Clear();
            // With no disks, two plain strings are shown as hints. They are not
            // DisplayableDiskInformation, so GetSelectedDiskGuid returns null for them.
            if (displayableDisks.Length <= 0)
            {
                listBoxDisks.Items.Add(ResourceService.GetString(StringResources.ClientServicesUSBDumperNoAvailableDrives));
                listBoxDisks.Items.Add(ResourceService.GetString(StringResources.ClientServicesUSBDumperReconnect));
                return;
            }

            foreach (DisplayableDiskInformation disk in displayableDisks)
            {
                listBoxDisks.Items.Add(disk);
            }
            // Every refresh selects the first disk; a previous selection is not kept.
            listBoxDisks.SelectedIndex = 0;
        }

        private void InitializeForm()
        {
            buttonStart.Text1 = buttonStart.Text1;
            buttonStart.Text2 = buttonStart.Text2;
            buttonStart.Switch(true);
        }


        private void OnButtonStartClick(object sender, System.EventArgs e)
        {
            // Copied before the disk check so the typed path is used even if the start is then
            // refused.
            _controller.TargetPath = textBoxTargetPath.Text;
            System.Guid? selectedDiskGuid = GetSelectedDiskGuid();
            if (selectedDiskGuid == null)
            {
                MessageService.Show(ResourceService.GetString(StringResources.ClientServicesUSBDumperSelectDiskFirst),
                                    ResourceService.GetString("GlobalError"),
                                    MessageInput.Ok, MessageType.Error);
                return;
            }
            USBDumperSelectionDialog.Instance.ShowDialog();
            // The selection dialog is a shared modal instance. None means no dump type was
            // chosen, and nothing starts.
            USBDumpTypes selectedDumpType = USBDumperSelectionDialog.Instance.SelectedUSBDumpType;
            if (selectedDumpType != USBDumpTypes.None)
            {
                // BeginInvoke runs StartDump on a thread-pool thread, so the dump does not block
                // the form. This is why the event handlers marshal back.
                System.Action<System.Guid, USBDumpTypes> startDump = StartDump;
                startDump.BeginInvoke(selectedDiskGuid.Value, selectedDumpType, null, null);
            }
        }

        private void StartDump(System.Guid selectedDiskGuid, USBDumpTypes selectedDumpType)
        {
            // The worker thread gets the application's localization culture, so resource strings
            // fetched during the dump match the user's language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = global::Services.UILocalization.UILocalizationService.CurrentCultureInfo;
            _controller.StartDump(selectedDiskGuid, selectedDumpType);
        }

        private System.Guid? GetSelectedDiskGuid()
        {
            object selectedObject = listBoxDisks.SelectedItem;
            // The type test excludes the hint strings added when no disks are found; the null test
            // is already covered by it.
            if (selectedObject != null &&
                selectedObject is DisplayableDiskInformation)
            {
                DisplayableDiskInformation displayableDiskInfo = (DisplayableDiskInformation)selectedObject;
                return displayableDiskInfo.Guid;
            }
            return null;
        }

        private void OnButtonStopClick(object sender, System.EventArgs e)
        {
            // Bound to Click2, the second mode of the two-mode start button.
            _controller.Stop();
        }

        private void SetUIState(USBDumperState state)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<USBDumperState>(SetUIState), state);
                return;
            }
            // Maps each controller state to which controls are usable; a state missing from the
            // table throws. ShowStop selects which mode the start button shows.
            USBDumperViewState viewState = USBDumperViewState.USBDumperStateToState[state];
            bool enableGeneralButtons = viewState.EnableGeneralButtons;
            buttonRefresh.Enabled = viewState.EnableRefresh;
            buttonStart.Enabled = viewState.EnableStart;
            buttonStart.Switch(viewState.ShowStop);
            buttonChooseTargetPath.Enabled = enableGeneralButtons;
            listBoxDisks.Enabled = enableGeneralButtons;
            textBoxTargetPath.Enabled = enableGeneralButtons;
        }

        private void FinishDump(string displayText)
        {
            // Checked before marshalling, since Invoke on a disposed form throws.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                Invoke(new System.Action<string>(FinishDump), displayText);
                return;
            }

            string time = string.Format("{0:00}:{1:00}:{2:00}", _controller.TotalElapsedTime.Hours,
                                _controller.TotalElapsedTime.Minutes, _controller.TotalElapsedTime.Seconds);
            // displayText is a template with a {0} slot, which receives the hh:mm:ss of the
            // controller's total elapsed time.
            string completeDisplayText = string.Format(displayText, time);
            labelInfo.Text = completeDisplayText;
        }

        private void OnButtonChooseTargetPath_Click(object sender, System.EventArgs e)
        {
            try
            {
                string targetPath = _controller.TargetPath;
                // Falls back to My Documents when no path is set. A relative path, for which
                // GetPathRoot returns "", gets the same fallback.
                if (string.IsNullOrEmpty(targetPath))
                {
                    targetPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                }

                var root = System.IO.Path.GetPathRoot(targetPath);
                if (root == "") // relative path
                {
                    targetPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                }

                if (!System.IO.Directory.Exists(targetPath))
                {
                    // Offers to create the missing folder, with No as the default answer.
                    if (MessageService.Show(ResourceService.GetString(StringResources.ClientServicesReportReportPropertiesWindowFolderNotExist,
                                                    targetPath), ResourceService.GetString("GlobalWarning"),
                                                    MessageInput.YesNo, MessageType.Question, MessageInput.No) == MessageResponse.Yes)
                    {
                        System.IO.Directory.CreateDirectory(targetPath);
                    }
                }

                // Still missing means the user declined. The parent folder is used instead and
                // shown in the text box, e.g. C:\Dumps\New becomes C:\Dumps.
                if (!System.IO.Directory.Exists(targetPath))
                {
                    targetPath = textBoxTargetPath.Text = System.IO.Path.GetDirectoryName(targetPath);
                }

                _selectedFolderDialog.SelectedPath = targetPath;
                var result = _selectedFolderDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The controller's path changes only when the user confirms with OK.
                    _controller.TargetPath = _selectedFolderDialog.SelectedPath;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the path checks, folder creation or the browser becomes a
                // warning naming the controller's path and the exception message.
                MessageService.Show(ResourceService.GetString(StringResources.ClientServicesUSBDumperInvalidTargetPath, _controller.TargetPath)
                    + string.Format("\r\n{0}:{1}", ResourceService.GetString("GlobalError"), ex.Message),
                    ResourceService.GetString(StringResources.ClientServicesUSBDumperInvalidTargetPathTitle), MessageInput.Ok, MessageType.Warning);
            }
        }

        private void USBDumperDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the first close during a dump is intercepted. It is cancelled, the controller
            // is told to close and dropped, and DumperAborted later closes the form. Closes when
            // no dump is running proceed normally.
            if (_controller != null && _controller.DuringDump && !isAbortedStarted)
            {
                isAbortedStarted = true;
                e.Cancel = true;
                _controller.Close();
                _controller = null;
            }
        }

        private void OnButtonRefreshClick(object sender, System.EventArgs e)
        {
            // The refreshed list returns through the PhysicalDisksUpdated event.
            _controller.UpdatePhysicalDisks();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a six-row table whose first row is the disk list across all five columns. Start
        /// and Stop both live on buttonStart through Click1 and Click2, and the FormClosing handler
        /// is hooked up here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(USBDumperDialog));
            tableLayoutPanel1 = new TableLayoutPanel();
            listBoxDisks = new ListBox();
            textBoxTargetPath = new TextBox();
            progressBar = new ProgressBar();
            buttonStart = new TwoModeButtonControl();
            buttonRefresh = new Button();
            labelTargetPath = new Label();
            label1 = new Label();
            label2 = new Label();
            labelInfo = new Label();
            buttonChooseTargetPath = new Button();
            labelDownloadSize = new Label();
            labelTotalTime = new Label();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 168F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35.24096F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 28.91566F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35.88235F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64F));
            tableLayoutPanel1.Controls.Add(listBoxDisks, 0, 0);
            tableLayoutPanel1.Controls.Add(textBoxTargetPath, 1, 1);
            tableLayoutPanel1.Controls.Add(progressBar, 0, 4);
            tableLayoutPanel1.Controls.Add(buttonStart, 0, 5);
            tableLayoutPanel1.Controls.Add(buttonRefresh, 2, 5);
            tableLayoutPanel1.Controls.Add(labelTargetPath, 0, 1);
            tableLayoutPanel1.Controls.Add(label1, 0, 2);
            tableLayoutPanel1.Controls.Add(label2, 2, 2);
            tableLayoutPanel1.Controls.Add(labelInfo, 0, 3);
            tableLayoutPanel1.Controls.Add(buttonChooseTargetPath, 4, 1);
            tableLayoutPanel1.Controls.Add(labelDownloadSize, 1, 2);
            tableLayoutPanel1.Controls.Add(labelTotalTime, 3, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 31F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(562, 488);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // listBoxDisks
            // 
            tableLayoutPanel1.SetColumnSpan(listBoxDisks, 5);
            listBoxDisks.Dock = DockStyle.Fill;
            listBoxDisks.FormattingEnabled = true;
            listBoxDisks.Location = new System.Drawing.Point(10, 10);
            listBoxDisks.Margin = new Padding(10);
            listBoxDisks.Name = "listBoxDisks";
            listBoxDisks.Size = new System.Drawing.Size(542, 309);
            listBoxDisks.TabIndex = 1;
            // 
            // textBoxTargetPath
            // 
            tableLayoutPanel1.SetColumnSpan(textBoxTargetPath, 3);
            textBoxTargetPath.Dock = DockStyle.Fill;
            textBoxTargetPath.Location = new System.Drawing.Point(171, 335);
            textBoxTargetPath.Margin = new Padding(3, 6, 3, 3);
            textBoxTargetPath.Name = "textBoxTargetPath";
            textBoxTargetPath.Size = new System.Drawing.Size(323, 20);
            textBoxTargetPath.TabIndex = 4;
            // 
            // progressBar
            // 
            tableLayoutPanel1.SetColumnSpan(progressBar, 5);
            progressBar.Dock = DockStyle.Fill;
            progressBar.Location = new System.Drawing.Point(10, 421);
            progressBar.Margin = new Padding(10, 3, 10, 3);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(542, 22);
            progressBar.TabIndex = 6;
            // 
            // buttonStart
            // 
            buttonStart.Anchor = AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(buttonStart, 2);
            buttonStart.Image1 = null;
            buttonStart.Image2 = null;
            buttonStart.Location = new System.Drawing.Point(198, 453);
            buttonStart.Margin = new Padding(3, 7, 15, 7);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new System.Drawing.Size(71, 28);
            buttonStart.TabIndex = 2;
            buttonStart.Text1 = ResourceService.GetString("UFEDDownloaderMainFormStart");
            buttonStart.Text2 = ResourceService.GetString("UFEDDownloaderMainFormStop");
            buttonStart.UseVisualStyleBackColor = true;
            buttonStart.Click1 += OnButtonStartClick;
            buttonStart.Click2 += OnButtonStopClick;
            // 
            // buttonRefresh
            // 
            buttonRefresh.Anchor = AnchorStyles.Left;
            tableLayoutPanel1.SetColumnSpan(buttonRefresh, 2);
            buttonRefresh.Location = new System.Drawing.Point(299, 453);
            buttonRefresh.Margin = new Padding(15, 7, 3, 7);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new System.Drawing.Size(126, 28);
            buttonRefresh.TabIndex = 2;
            buttonRefresh.Text = ResourceService.GetString("ClientServicesUSBDumperRefresh");
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += OnButtonRefreshClick;
            // 
            // labelTargetPath
            // 
            labelTargetPath.AutoSize = true;
            labelTargetPath.Location = new System.Drawing.Point(10, 338);
            labelTargetPath.Margin = new Padding(10, 9, 3, 0);
            labelTargetPath.Name = "labelTargetPath";
            labelTargetPath.Size = new System.Drawing.Size(92, 13);
            labelTargetPath.TabIndex = 3;
            labelTargetPath.Text = ResourceService.GetString("ClientServicesUSBDumperDumpTargetPath");
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(10, 363);
            label1.Margin = new Padding(10, 0, 3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(151, 20);
            label1.TabIndex = 8;
            label1.Text = ResourceService.GetString("ClientServicesUSBDumperDownloadedSize");
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(320, 363);
            label2.Margin = new Padding(10, 0, 3, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(56, 13);
            label2.TabIndex = 8;
            label2.Text = ResourceService.GetString("ClientServicesUSBDumperTotalTime");
            // 
            // labelInfo
            // 
            labelInfo.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(labelInfo, 3);
            labelInfo.Location = new System.Drawing.Point(10, 394);
            labelInfo.Margin = new Padding(10, 0, 3, 0);
            labelInfo.Name = "labelInfo";
            labelInfo.Size = new System.Drawing.Size(154, 13);
            labelInfo.TabIndex = 8;
            labelInfo.Text = ResourceService.GetString("ClientServicesUSBDumperSelectDrive");
            // 
            // buttonChooseTargetPath
            // 
            buttonChooseTargetPath.Location = new System.Drawing.Point(500, 334);
            buttonChooseTargetPath.Margin = new Padding(3, 5, 10, 3);
            buttonChooseTargetPath.Name = "buttonChooseTargetPath";
            buttonChooseTargetPath.Size = new System.Drawing.Size(30, 23);
            buttonChooseTargetPath.TabIndex = 5;
            buttonChooseTargetPath.Text = "..";
            buttonChooseTargetPath.UseVisualStyleBackColor = true;
            buttonChooseTargetPath.Click += OnButtonChooseTargetPath_Click;
            // 
            // labelDownloadSize
            // 
            labelDownloadSize.AutoSize = true;
            labelDownloadSize.Location = new System.Drawing.Point(178, 363);
            labelDownloadSize.Margin = new Padding(10, 0, 3, 0);
            labelDownloadSize.Name = "labelDownloadSize";
            labelDownloadSize.Size = new System.Drawing.Size(0, 13);
            labelDownloadSize.TabIndex = 8;
            // 
            // labelTotalTime
            // 
            labelTotalTime.AutoSize = true;
            labelTotalTime.Location = new System.Drawing.Point(389, 363);
            labelTotalTime.Margin = new Padding(10, 0, 3, 0);
            labelTotalTime.Name = "labelTotalTime";
            labelTotalTime.Size = new System.Drawing.Size(0, 13);
            labelTotalTime.TabIndex = 8;
            // 
            // USBDumperDialog
            // 
            AcceptButton = buttonStart;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(562, 488);
            Controls.Add(tableLayoutPanel1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(290, 200);
            Name = "USBDumperDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = ResourceService.GetString("ClientServicesUSBDumperTitle");
            FormClosing += USBDumperDialog_FormClosing;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
