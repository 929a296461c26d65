/*
 * Shows a modal progress window that other code drives through IProgressMonitor, possibly from a
 * non-UI thread. BeginTask sets the total work, configures the bars on the UI thread, and opens
 * the dialog either at once or after a timer delay. The WorkDone, SubTaskWorkDone and ShowSubTask
 * setters store their values and call UpdateDisplay, which clamps them and pushes them to the bars
 * through WorkspaceManager. Done ends the dialog on the UI thread and disposes it, and the cancel
 * button raises Canceled.
 */
namespace Presentation.Services.ProgressDialog
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Presentation.Core;
    using Presentation.Workspace;
    using Components.AutoStrings;
    using Common.Resources;

    class ProgressDialogWindow : AutoStringsForm, IProgressMonitor
    {
        /// <summary>
        /// Raised by the cancel button click handler; it is raised only when at least one handler
        /// is attached.
        /// </summary>
        public event EventHandler Canceled;
        /// <summary>
        /// Delay in milliseconds before the dialog appears, used as the Timer interval; zero shows
        /// it immediately.
        /// </summary>
        private readonly int _showDelay;
        /// <summary>
        /// Non-null only while a delayed show is pending; OnShowTimerTick clears it after the
        /// dialog is shown.
        /// </summary>
        private Timer _showTimer;

        #region Controls

        #region Non-auto
        /// <summary>
        /// Raw value last given to WorkDone, not yet clamped.
        /// </summary>
        private int _workDone;
        /// <summary>
        /// Highest completion percentage that has already caused a display update.
        /// </summary>
        private int _workDonePercent;
        /// <summary>
        /// Never negative, because BeginTask raises negative input to zero; zero means the progress
        /// is indeterminate.
        /// </summary>
        private int _totalWork;
        #endregion

        #region Auto-gen
        private IContainer components;
        internal Label taskLabel;
        internal Button cancelButton;
        internal ProgressBar progressBar;
        internal ProgressBar subTaskProgressBar;
        internal Label subTaskLabel;
        #endregion
        #endregion

        /// <summary>
        /// Shows the dialog without delay.
        /// </summary>
        public ProgressDialogWindow(string caption)
            : this(caption,0)
        {
        }

        public ProgressDialogWindow(string caption, int showDelay)
        {
            _showDelay = showDelay;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.Text = caption;
        }

        private void UpdateDisplay()
        {
            // Values are copied into locals before the lambdas run on the UI thread, so each bar
            // gets one consistent, clamped snapshot.
            int currentWorkDone = _workDone;
            // Sub-task progress is a percentage: it is clamped below here to 0 and above, inside
            // the lambda, to 100.
            int currentSubTaskWorkDone = _subTaskWorkDone < 0 ? 0: _subTaskWorkDone;
            if (currentWorkDone < 0)
                currentWorkDone = 0;

            // Keeps the value within the Maximum set in BeginTask; for example, 250 against a
            // total of 200 shows as 200.
            if (currentWorkDone > _totalWork)
                currentWorkDone = _totalWork;

            Action setValueBody = new Action(() => 
            {
                progressBar.Value = currentWorkDone;
            });
            WorkspaceManager.SafeThreadCall(setValueBody);

            Action setSubTaskValue = new Action(() =>
            {
                subTaskProgressBar.Value = (currentSubTaskWorkDone > 100) ? 100 : currentSubTaskWorkDone;

                if (_showSubTask == true)
                    subTaskProgressBar.Show();
                else
                    subTaskProgressBar.Hide();

            });
            WorkspaceManager.SafeThreadCall(setSubTaskValue);
        }

        public void BeginTask(string name, int totalWork, bool allowCancel)
        {
            if (totalWork < 0)
                totalWork = 0;
            _totalWork = totalWork;

            Action body = new Action(() => 
            {
                this.taskLabel.Text = name;

                // Set progress bar infinite mode if the total work is 0.
                this.progressBar.Style = (totalWork == 0) ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
                this.progressBar.Maximum = totalWork;

                // Clears a value left over from an earlier task that lies outside the new range.
                if (this.progressBar.Value > _totalWork)
                    this.progressBar.Value = 0;

                // Configure subTaskProgressBar
                this.subTaskProgressBar.Style = ProgressBarStyle.Continuous;
                this.subTaskProgressBar.Maximum = 100;

                this.cancelButton.Enabled = allowCancel;
                // if no delay is required open the dialog and exit
                if (_showDelay == 0)
                {
                    // Show the window in modal mode
                    ShowDialog();
                }
                else
                {
                    // if the delayed showing was requested create a timer and open the dialog after the timer has passed
                    _showTimer = new Timer();
                    // set timer parameters
                    _showTimer.Interval = _showDelay;
                    _showTimer.Tick += OnShowTimerTick;
                    // start the timer
                    _showTimer.Start();
                }
            });
            // Asynchronous because the body may block in ShowDialog, and the caller must not wait
            // on the modal loop.
            WorkspaceManager.SafeThreadAsyncCall(body);
        }

        /// <summary>
        /// Fires once: the handler detaches and disposes the timer before showing the dialog.
        /// </summary>
        void OnShowTimerTick(object sender, EventArgs e)
        {
            // If the dialog is to be shown we need to stop and relaese the timer
            _showTimer.Tick -= OnShowTimerTick;
            _showTimer.Dispose();
            _showTimer = null;
            // now show the dialog
            this.ShowDialog();
        }

        public void Done()
        {
            // When called from another thread, the method re-enters itself on the UI thread and
            // returns.
            if (WorkspaceManager.InvokeRequired)
            {
                Action body = new Action(Done);
                WorkspaceManager.SafeThreadCall(body);
                return;
            }
            // Disposing a pending timer stops it, so a delayed dialog that has not appeared yet
            // never appears.
            if (_showTimer != null)
            {
                _showTimer.Dispose();
            }
            Close();
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.taskLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.subTaskProgressBar = new System.Windows.Forms.ProgressBar();
            this.subTaskLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // taskLabel
            // 
            this.taskLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.taskLabel.Location = new System.Drawing.Point(12, 1);
            this.taskLabel.Name = "taskLabel";
            this.taskLabel.Size = new System.Drawing.Size(310, 43);
            this.taskLabel.TabIndex = 1;
            this.taskLabel.Text = ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPleaseWait");
            this.taskLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(340, 47);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = ResourceService.GetString("GlobalCancel");
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnCancelButton_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.Location = new System.Drawing.Point(15, 47);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(310, 22);
            this.progressBar.TabIndex = 3;
            // 
            // subTaskProgressBar
            // 
            this.subTaskProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.subTaskProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.subTaskProgressBar.Location = new System.Drawing.Point(15, 106);
            this.subTaskProgressBar.Name = "subTaskProgressBar";
            this.subTaskProgressBar.Size = new System.Drawing.Size(310, 12);
            this.subTaskProgressBar.TabIndex = 5;
            this.subTaskProgressBar.Visible = false;
            // 
            // subTaskLabel
            // 
            this.subTaskLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.subTaskLabel.Location = new System.Drawing.Point(15, 72);
            this.subTaskLabel.Name = "subTaskLabel";
            this.subTaskLabel.Size = new System.Drawing.Size(307, 31);
            this.subTaskLabel.TabIndex = 6;
            this.subTaskLabel.Text = ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPleaseWait");
            this.subTaskLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgressDialogWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(433, 130);
            this.ControlBox = false;
            this.Controls.Add(this.subTaskLabel);
            this.Controls.Add(this.subTaskProgressBar);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.taskLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialogWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = ResourceService.GetString("PresentationServicesProgressDialogProgressDialogWindow");
            this.ResumeLayout(false);
        }

        #endregion

        #region IProgressMonitor implementation
        public int WorkDone
        {
            get
            {
                return _workDone;
            }
            set
            {
                // Values are ignored while progress is indeterminate, which also avoids dividing
                // by zero below.
                if (_totalWork == 0 || _workDone == value)
                    return;
                _workDone = value;
                // Percentage rounded up; for example, with a total of 200, a value of 3 gives 1.5
                // and then 2. A value of 4 also gives 2, so it causes no redraw.
                int val = (int)Math.Ceiling((float)value / (float)_totalWork * 100);
                // The display is refreshed only when the percentage rises, which limits
                // cross-thread calls; a falling value is stored but not shown.
                if (val > _workDonePercent)
                {
                    UpdateDisplay();
                    _workDonePercent = val;
                }
            }
        }

        public string TaskName
        {
            get
            {
                // Label text goes through CrossThreadControlAccess rather than the control
                // directly, since callers may be on another thread.
                return CrossThreadControlAccess.SafeText(this.taskLabel);
            }
            set
            {
                CrossThreadControlAccess.SafeText(this.taskLabel, value);
            }
        }

        int _subTaskWorkDone;
        public int SubTaskWorkDone
        {
            get
            {
                return _subTaskWorkDone;
            }
            set
            {
                if (value != _subTaskWorkDone)
                {
                    _subTaskWorkDone = value;
                    // Any change redraws at once, unlike WorkDone, which has no percentage
                    // throttling here.
                    UpdateDisplay();
                }
            }
        }

        public string SubTaskName
        {
            get
            {
                return CrossThreadControlAccess.SafeText(this.subTaskLabel);
            }
            set
            {
                CrossThreadControlAccess.SafeText(this.subTaskLabel, value);
            }
        }

        private bool _showSubTask = false;
        public bool ShowSubTask
        {
            get
            {
                return _showSubTask;
            }
            set
            {
                if (value != _showSubTask)
                {
                    _showSubTask = value;
                    // UpdateDisplay applies the visibility on the UI thread along with the current
                    // values.
                    UpdateDisplay();
                }
            }
        }
        #endregion

        #region private stuff
        /// <summary>
        /// Because the button's DialogResult is Cancel, the click also ends the modal ShowDialog,
        /// in addition to raising Canceled.
        /// </summary>
        private void OnCancelButton_Click(object sender, EventArgs e)
        {
            if (Canceled != null)
                Canceled(this,EventArgs.Empty);
        }
        #endregion
    }
}
