using WPFComponents.CommandStrip;

namespace WPFComponents.Core
{
    /// <summary>
    /// Delegate definition supporting notification about view activation.
    /// </summary>
    public delegate void ActiveViewContentChangedDelegate(object sender, ActiveViewContentChangedEventArgs e);

    /// <summary>
    ///     Represents a command that can be run.
    /// </summary>
    public interface ICommand
    {
        #region Methods

        /// <summary>
        ///     Runs the command.
        /// </summary>
        void Run();

        #endregion Methods
    }

    /// <summary>
    ///     The IController prevents access to PADUtils core classes directly from view-models.
    /// </summary>
    public interface IController
    {
        #region Properties

        /// <summary>
        ///     Gets the hosting view
        /// </summary>
        IViewContent ViewContent
        {
            // Settable so the view can attach itself after the controller is built;
            // IViewContent.Controller holds the other end of the link.
            get;
            set;
        }

        #endregion Properties
    }

    /// <summary>
    ///     <para>
    ///         The IDataDisplayer encapsulates logic about plugins which can display evidence
    ///         and report Data, Files and Extraction nodes.
    ///     </para>
    ///     <para>
    ///         Typically, such plugins will consist of a view with a lookup table, and a data
    ///         presenter which can display the data of nodes.
    ///     </para>
    /// </summary>
    public interface IDataDisplayer : global::Plugins.IPlugin, IController
    {
        #region Methods

        /// <summary>
        ///     Displays the target nodes in the specific DataDisplayer
        /// </summary>
        void Display(Infrastructure.Interfaces.Data.IDataContent dataContent, Infrastructure.DisplayMethod displayMethod, bool forceClearFilter = false);

        /// <summary>
        ///     Determines if the supplied Infrastructure.Interfaces.Data.IDataContent cannot be displayed.
        /// </summary>
        /// <param name="dataContent">The node to test</param>
        /// <param name="displayMethod">Indicating a verb for opening. Usually this will be Open for most pull-able data. Location will be Jump</param>
        /// <returns>Result arguments containing if node can be displayed and info about how it can be displayed</returns>
        global::Services.JumpService.TryJumpResultArgs CanDisplay(Infrastructure.Interfaces.Data.IDataContent dataContent, Infrastructure.DisplayMethod displayMethod);

        /// <summary>
        ///     Is content set for this viewer?
        /// </summary>
        bool ContentSet
        {
            // Lets callers tell an empty viewer from one already showing content before calling
            // Display.
            get;
        }

        #endregion Methods
    }

    /// <summary>
    ///     Represents a named document holding data contents.
    /// </summary>
    public interface IDocument : INamed
    {
        #region Methods

        /// <summary>
        ///     Gets the data contents of the document for the supplied display method.
        /// </summary>
        System.Collections.Generic.IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod);

        #endregion Methods

        #region Properties

        /// <summary>
        ///     Gets a unique identifier of this instance.
        /// </summary>
        System.Guid Guid
        {
            // Identifies the document even when Name changes, so use this and not Name as a lookup
            // key.
            get;
        }

        #endregion Properties
    }

    /// <summary>
    ///     Interface to define a named Interface.
    /// </summary>
    public interface INamed
    {
        #region Events

        /// <summary>
        ///     Do Not Register directly to this event!
        ///     Rather, register to INotifyPropertyChanged.PropertyChanged and use the extension method
        ///     to change the name.
        /// </summary>
        event System.EventHandler NameChanged;

        #endregion Events

        #region Properties

        /// <summary>
        ///     The name to use with this class.
        /// </summary>
        string Name
        {
            // Read-only; name changes are announced through NameChanged, which per the summary is
            // not to be subscribed to directly.
            get;
        }

        #endregion Properties
    }

    /// <summary>
    ///     Represents a document view that can be set to a viewcontent.
    /// </summary>
    public interface INamedView
    {
        #region Methods

        /// <summary>
        ///     Sets the INamed containing the VM that this view should be bound to.
        /// </summary>
        void SetNameSource(INamed named);

        #endregion Methods
    }

    /// <summary>
    ///     IProgressMonitor describes a progress indicator object that can be used to monitor
    ///     and control operations.
    /// </summary>
    public interface IProgressMonitor
    {
        #region Events

        /// <summary>
        ///     Occurs if the progress monitor is canceled.
        /// </summary>
        event System.EventHandler Canceled;

        #endregion Events

        #region Methods

        /// <summary>
        ///     Signals that a new task has began.
        /// </summary>
        void BeginTask(string name, int totalWork, bool allowCancel);

        /// <summary>
        ///     Should be called when the task has completed.
        /// </summary>
        void Done();

        #endregion Methods

        #region Properties

        /// <summary>
        ///     The current task work done.
        /// </summary>
        int WorkDone
        {
            // Progress against the totalWork passed to BeginTask; for example 25 of a totalWork of
            // 100 is a quarter done.
            get;
            set;
        }

        /// <summary>
        ///     The current Task name.
        /// </summary>
        string TaskName
        {
            get;
            set;
        }

        /// <summary>
        ///     The subtask work done.
        /// </summary>
        int SubTaskWorkDone
        {
            // Tracked apart from WorkDone, so subtask progress does not move the main task's
            // progress.
            get;
            set;
        }

        /// <summary>
        ///     The subtask name
        /// </summary>
        string SubTaskName
        {
            get;
            set;
        }

        /// <summary>
        ///     Show the subtask message?
        /// </summary>
        bool ShowSubTask
        {
            // Controls whether SubTaskName is shown; the subtask values can be set while it stays
            // hidden.
            get;
            set;
        }

        #endregion Properties
    }

    /// <summary>
    ///     The IViewContent interface gives access to the content of the view shown in the shell.
    ///     There can be only one IViewContent instance per IWorkItem.
    /// </summary>
    public interface IViewContent : System.IDisposable
    {
        #region Events

        /// <summary>
        ///     Occurs when the title of the IViewContent has changed
        /// </summary>
        event System.EventHandler TitleChanged;
        #endregion Events

        #region Methods

        /// <summary>
        ///     Called at the end of the view initialization.
        /// </summary>
        void Initialize();

        /// <summary>
        ///     Called during the close process of the view
        /// </summary>
        /// <param name="force">
        ///     True if the view is being forcibly closed -
        ///     call the base method with this value if you override this method
        /// </param>
        /// <returns>
        ///     Returns true if the view can be closed.
        /// </returns>
        bool Close(bool force);

        /// <summary>
        /// Method for notifying about view activation.
        /// </summary>
        void OnSelected();

        /// <summary>
        /// Method for notifying about view deactivation.
        /// </summary>
        void OnDeselected();

        /// <summary>
        /// Updates the view.
        /// </summary>
        void UpdateView();
        #endregion Methods

        #region Properties

        /// <summary>
        ///     Gets or sets the IController responsible for the view.
        /// </summary>
        IController Controller
        {
            // Pairs with IController.ViewContent; both ends should point at each other.
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        bool IsVisible
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the text for the view.
        /// </summary>
        string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a unique identifier of this instance.
        /// </summary>
        System.Guid Guid
        {
            // Unlike IDocument.Guid this one is settable, so an implementation must not assume it
            // stays fixed for the life of the view.
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="IViewContent" /> is actived.
        /// </summary>
        /// <value>
        ///     <c>true</c> if actived; otherwise, <c>false</c>.
        /// </value>
        bool IsActivated
        {
            // Separate from IsVisible: a view can be visible without being the active one.
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the IWorkItem that will use this view.
        /// </summary>
        IWorkItem WorkItem
        {
            // The work item that hosts this view; per the summary there is only one IViewContent
            // per work item.
            set;
            get;
        }

        #endregion Properties
    }

    /// <summary>
    ///     <para>IWorkItem encapsulates a container for IViewContent instances.</para>
    ///     <para>It's typcially a Tab or Window.</para>
    /// </summary>
    public interface IWorkItem
    {
        #region Methods

        /// <summary>
        ///     Creates a new view container based on the view content and style provided.
        /// </summary>
        void ShowView(IViewContent viewContent, ViewStyle viewStyle);

        /// <summary>
        ///     Ensures focus is set on the supplied view.
        /// </summary>
        void FocusView(IViewContent viewContent);

        /// <summary>
        ///     Closes the provided view content.
        /// </summary>
        void CloseView(IViewContent content);

        /// <summary>
        /// Closes all views
        /// </summary>
        void CloseAllViews();

        /// <summary>
        /// Visibility is queried through the work item, which holds the container for each view.
        /// </summary>
        bool GetVisibility(IViewContent viewContent);
        /// <summary>
        /// Sets visibility through the hosting container, so the view's own IsVisible may need to
        /// match it.
        /// </summary>
        void SetVisibility(IViewContent viewContent, bool value);

        #endregion Methods

        #region Properties

        /// <summary>
        ///     Gets the active IViewContent.
        /// </summary>
        IViewContent ActiveViewContent
        {
            // May be null when no view is active.
            get;
        }

        /// <summary>
        ///     Gets the <see name="ViewContentReadOnlyCollection" /> instance.
        /// </summary>
        ViewContentReadOnlyCollection ViewContents
        {
            // Read-only collection; add and remove views with ShowView and CloseView.
            get;
        }

        #endregion Properties
    }

    /// <summary>
    /// Encapsulates the view position.
    /// </summary>
    public enum ViewPosition
    {
        /// <summary>
        /// The default position.
        /// </summary>
        Default,
        /// <summary>
        /// The top position.
        /// </summary>
        Top,
        /// <summary>
        /// The bottom position.
        /// </summary>
        Bottom,
        /// <summary>
        /// The left position.
        /// </summary>
        Left,
        /// <summary>
        /// The right position.
        /// </summary>
        Right
    }

    /// <summary>
    /// Encapsulates the view style.
    /// </summary>
    public enum ViewStyle
    {
        /// <summary>
        /// The docking style.
        /// </summary>
        Docking,
        /// <summary>
        /// The floating style.
        /// </summary>
        Floating,
        /// <summary>
        /// The document style.
        /// </summary>
        Document
    }
}
