using System;
using System.Drawing;
using System.Windows.Forms;
using Components.AutoStrings;
using Common.Resources;
using WPFComponents.Core;
using WPFComponents.Interactive;
using WPFComponents.Workspace;

namespace WPFComponents.Services.ProgressDialog
{
    /// <summary>
    /// Progress window driven through IProgressMonitor from any thread. Every control update goes
    /// through WorkspaceManager's thread-call helpers.
    /// </summary>
    internal class ProgressDialogWindow : AutoStringsForm, IProgressMonitor
    {

        // Back field contains the amount of time (in milliseconds) the delay the showing of the dialog
        private readonly int _showDelay;

        // Timer that is created to show the dialog (depending on theShowDelay)
        private Timer _showTimer;

        // Back field containing the amount of work completed  
        private int _workDone;

        // Back field containing the percentage of work completed
        private int _workDonePercent;

        // Back field containing the amount of total work 
        //  - set to 0 when the total amount of work is unknown
        private int _totalWork;

        // Back field containing the amount of work done in current subtask
        private int _subTaskWorkDone;

        // Back field that controls whether sub-task progress bar is shown or not
        private bool _showSubTask;

        /// <summary>
        /// Occurs when the user clicks on Cancel button to cancel the operation.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// Constructor - Creates a new instance of <see cref="T:ProgressDialog"/> class.
        /// </summary>
        /// <param name="caption">Caption of the dialog window.</param>
        public ProgressDialogWindow(string caption)
            : this(caption, 0)
        {
        }

        /// <summary>
        /// Constructor - Creates a new instance of <see cref="T:ProgressDialog"/> class.
        /// </summary>
        public ProgressDialogWindow(string caption, int showDelay)
        {
            // A delay of 0 shows the dialog as soon as BeginTask runs; any other value starts a
            // timer with that interval in milliseconds.
            _showDelay = showDelay;

            // init controls on the window
            InitializeComponent();

            // initialize caption
            Text = caption;
        }

        /// <summary>
        /// Update progress bars to reflact current value.
        /// </summary>
        private void UpdateDisplay()
        {
            // have to use local variable so we don't get the updated value
            //   in the middle of code
            int workDone = _workDone;
            // A negative sub-task value counts as 0. The upper bound of 100 is applied inside the
            // UI call below.
            int subTaskWorkDone = (_subTaskWorkDone < 0 ? 0 : _subTaskWorkDone);

            // make sure value is in the range [0, totalWork]
            if (workDone < 0)
                workDone = 0;
            // ProgressBar.Value throws if set outside Minimum..Maximum, so workDone is held within
            // 0.._totalWork before it reaches the control.
            if (workDone > _totalWork)
                workDone = _totalWork;

            // change progress bar value - thread safe
            WorkspaceManager.SafeThreadCall(() =>
                    {
                        // Only the clamped local copies are captured, so a later background write
                        // to the fields cannot change what this call sets.
                        progressBar.Value = workDone;
                    });

            // change the value for sub progress bar
            //  - also show or hide it depending on the flag
            WorkspaceManager.SafeThreadCall(() =>
                    {
                        subTaskProgressBar.Value = (subTaskWorkDone > 100 ? 100 : subTaskWorkDone);
                        if (_showSubTask)
                            subTaskProgressBar.Show();
                        else
                            subTaskProgressBar.Hide();
                    });
        }

        #region IProgressMonitor Members

        /// <summary>
        /// Notifes the dialog that a new task has been started.
        /// </summary>
        /// <param name="name"> contains the description of the task.</param>
        /// <param name="totalWork">
        /// Is the expected amount of work for completed the task. 
        /// If the value is 0 expected amount of work is unknown
        /// so the progress bar will be displayed in unknown state.
        /// </param>
        /// <param name="allowCancel">Indicates whether the task allows
        /// canceling or not.</param>
        public void BeginTask(string name, int totalWork, bool allowCancel)
        {
            // make sure parameters are valid
            if (totalWork < 0)
                totalWork = 0;

            // save passed parameters to local field
            _totalWork = totalWork;

            // initialize the value for progress bars asynchronously
            WorkspaceManager.SafeThreadAsyncCall(() =>
                    {
                        // set task label with the name of the task
                        taskLabel.Text = name;

                        // initialize progress bar values and make thme visible
                        progressBar.Style = (totalWork == 0
                                                 ? ProgressBarStyle.Marquee
                                                 : ProgressBarStyle.Continuous);
                        progressBar.Maximum = totalWork;
                        // A value left over from an earlier, larger task would not fit the new
                        // scale, so the bar starts again from 0.
                        if (progressBar.Value > _totalWork)
                            progressBar.Value = 0;

                        // initialize sub-progress bar
                        // note that is hide by default - until the task owner tells otherwise
                        subTaskProgressBar.Style = ProgressBarStyle.Continuous;
                        // The sub-task bar always uses a 0..100 scale, so SubTaskWorkDone is taken
                        // as a percentage.
                        subTaskProgressBar.Maximum = 100;

                        // enable/disable cancel button
                        cancelButton.Enabled = allowCancel;

                        // show dialog now or after specified delay
                        if (_showDelay == 0) Prompts.ShowDialogForm(this);
                        else
                        {
                            // A Windows Forms timer ticks on the thread that created it. This one
                            // is created inside the UI-thread call, so OnShowTimerTick can show
                            // the form directly.
                            _showTimer = new Timer {Interval = _showDelay};
                            _showTimer.Tick += OnShowTimerTick;
                            _showTimer.Start();
                        }
                    });
        }

        /// <summary>
        /// One-shot handler: it unhooks and disposes the timer so the dialog is shown once.
        /// </summary>
        private void OnShowTimerTick(object sender, EventArgs e)
        {
            // do not handle timer tick anymore
            _showTimer.Tick -= OnShowTimerTick;

            // get rid of the timer and show the dialog now
            _showTimer.Dispose();
            // Cleared so Done does not dispose the timer a second time once the dialog is already
            // up.
            _showTimer = null;
            Prompts.ShowDialogForm(this);
        }

        /// <summary>
        /// Notifies the Dialog that the task has been completed.
        /// Dialog will close itself.
        /// </summary>
        public void Done()
        {
            // A call from a background thread re-enters Done on the UI thread, because Close and
            // Dispose must run there.
            if (WorkspaceManager.InvokeRequired)
                WorkspaceManager.SafeThreadCall(Done);
            else
            {
                // cleanup
                if (_showTimer != null)
                    _showTimer.Dispose();

                // close window
                Close();
                // After this the instance is disposed, so each task needs a new window.
                Dispose();
            }
        }

        /// <summary>
        /// Gets or sets the amount of current work done.
        /// </summary>
        /// <remarks>
        /// Once set, progress bare will update its display if the
        /// current percentage value is changed.
        /// </remarks>
        public int WorkDone
        {
            get
            {
                return _workDone;
            }

            // Ignored while _totalWork is 0, because the bar is then a marquee with no scale. The
            // display refreshes only when the rounded-up percentage rises: with _totalWork 200, a
            // value of 3 gives 1.5, which rounds to 2. Lower values are stored but not drawn until
            // a later value passes the highest percentage shown.
            set
            {
                // earyl exit if the are not changes
                if (_totalWork == 0 || _workDone == value)
                    return;

                // save new value
                _workDone = value;

                // get the percentage for the new value
                int percentage = (int)Math.Ceiling(((float)value / _totalWork) * 100f);

                // update progress bar only if the value is changed
                //  ( in steps of 1 percent)            
                if (percentage > _workDonePercent)
                {
                    UpdateDisplay();
                    // Highest percentage drawn so far, compared against on the next WorkDone
                    // change.
                    _workDonePercent = percentage;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the current task (displayed to the user).
        /// </summary>
        public string TaskName
        {
            get
            {
                return taskLabel.SafeText();
            }

            set
            {
                taskLabel.SafeText(value);
            }
        }

        /// <summary>
        /// Gets or sets the amount of work completed in current subtask
        /// or 0 if subtask progress should not be displayed.
        /// </summary>
        public int SubTaskWorkDone
        {
            get
            {
                return _subTaskWorkDone;
            }

            // Every change redraws, without the one-percent throttle used by WorkDone. Values
            // above 100 are shown as 100.
            set
            {
                // early exit if no changes
                if (value == _subTaskWorkDone)
                    return;

                _subTaskWorkDone = value;
                UpdateDisplay();
            }
        }

        /// <summary>
        /// Gets or sets the name of the current subtask (displayed to the user),
        /// or null if subtask progress should not be displayed.
        /// </summary>
        public string SubTaskName
        {
            get
            {
                return subTaskLabel.SafeText();
            }

            set
            {
                subTaskLabel.SafeText(value);
            }
        }

        /// <summary>
        /// Gets or sets the flag that controls whether the sub task
        /// progress bar is shown or not.
        /// </summary>
        public bool ShowSubTask
        {
            get
            {
                return _showSubTask;
            }

            set
            {
                // early exit if no changes
                if (value == _showSubTask)
                    return;

                // save new value and update display
                _showSubTask = value;
                // UpdateDisplay also writes the main bar value, so toggling this refreshes both
                // bars.
                UpdateDisplay();
            }
        }

        #endregion

        /// <summary>
        /// Handles the Click event of cancelButton control.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Empty event data.</param>
        private void OnCancelButton_Click(object sender, EventArgs e)
        {
            // notify that the operation is canceled
            if (Canceled != null)
                Canceled(this, EventArgs.Empty);
        }

        #region Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.   
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; 
        /// false otherwise.
        /// </param>       
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support 
        /// - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            taskLabel = new Label();
            cancelButton = new Button();
            progressBar = new ProgressBar();
            subTaskProgressBar = new ProgressBar();
            subTaskLabel = new Label();
            SuspendLayout();
            // 
            // taskLabel
            // 
            taskLabel.ImageAlign = ContentAlignment.MiddleLeft;
            taskLabel.Location = new Point(12, 1);
            taskLabel.Name = "taskLabel";
            taskLabel.Size = new Size(310, 43);
            taskLabel.TabIndex = 1;
            taskLabel.Text = ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPleaseWait");
            taskLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(340, 47);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(80, 23);
            cancelButton.TabIndex = 4;
            cancelButton.Text = ResourceService.GetString("GlobalCancel");
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += OnCancelButton_Click;
            // 
            // progressBar
            // 
            progressBar.Anchor = (((AnchorStyles.Top | AnchorStyles.Left)
                                   | AnchorStyles.Right));
            progressBar.Location = new Point(15, 47);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(310, 22);
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.TabIndex = 3;
            // 
            // subTaskProgressBar
            // 
            subTaskProgressBar.Anchor = (((AnchorStyles.Top | AnchorStyles.Left)
                                          | AnchorStyles.Right));
            subTaskProgressBar.Location = new Point(15, 106);
            subTaskProgressBar.Name = "subTaskProgressBar";
            subTaskProgressBar.Size = new Size(310, 12);
            subTaskProgressBar.Style = ProgressBarStyle.Marquee;
            subTaskProgressBar.TabIndex = 5;
            subTaskProgressBar.Visible = false;
            // 
            // subTaskLabel
            // 
            subTaskLabel.ImageAlign = ContentAlignment.MiddleLeft;
            subTaskLabel.Location = new Point(15, 72);
            subTaskLabel.Name = "subTaskLabel";
            subTaskLabel.Size = new Size(307, 31);
            subTaskLabel.TabIndex = 6;
            subTaskLabel.Text = ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPleaseWait");
            subTaskLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ProgressDialogWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            CancelButton = cancelButton;
            ClientSize = new Size(433, 130);
            ControlBox = false;
            Controls.Add(subTaskLabel);
            Controls.Add(subTaskProgressBar);
            Controls.Add(cancelButton);
            Controls.Add(progressBar);
            Controls.Add(taskLabel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressDialogWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Text = Common.Resources.ResourceService.GetString("PresentationServicesProgressDialogProgressDialogWindow");
            ResumeLayout(false);

        }

        internal Label taskLabel;
        internal Button cancelButton;
        internal ProgressBar progressBar;
        internal ProgressBar subTaskProgressBar;
        internal Label subTaskLabel;

        #endregion
    }
}
