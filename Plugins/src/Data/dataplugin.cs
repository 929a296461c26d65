using System;
using Data.Core;
using Data.Store;
using Data;

namespace Plugins.Data
{
    public class DataPluginAttribute : PluginAttribute
    {
        public DataPluginAttribute(String name) : base(name)
        {
            this.IsReportPostPlugin = false;
            this.RunsInReader = false;
        }

        /// <summary>
        /// Both flags are false when the single-argument constructor is used.
        /// </summary>
        public DataPluginAttribute(String name, bool isReportPostPlugin, bool runsInReader) : base(name)
        {
            this.IsReportPostPlugin = isReportPostPlugin;
            this.RunsInReader = runsInReader;
        }

        public bool IsReportPostPlugin { get; private set; }

        public bool RunsInReader { get; private set; }
    }

    public class ProgressInformation
    {
        public event Action ProgressChanged;

        /// <summary>
        /// Every ProgressValue set raises this, even with an unchanged value, and handlers run
        /// synchronously on the setting thread.
        /// </summary>
        public void InvokeProgressChanged()
        {
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged();
            }
        }

        private int _progressValue;

        public int ProgressValue
        {
            get
            {
                return this._progressValue;
            }
            set
            {
                this._progressValue = value;
                this.InvokeProgressChanged();
            }
        }

        /// <summary>
        /// Setting this raises no event, so set it before ProgressValue; for example, 25 of a
        /// maximum of 100 reads as a quarter done.
        /// </summary>
        public int ProgressMaximum { get; set; }
    }

    /// <summary>
    /// This is the interface based on which plugins are loaded and executed in the application
    /// </summary>
    public interface IDataPlugin : IPlugin
    {
        /// <param name="ds">The datastore given here can only be used for PA (viewer) plugins. It cannot be used for reporting plugins.</param>
        void Init(DataStore ds, Parameters param, global::Data.Core.Environment env);

        /// <summary>
        /// The plugin is started for execution here. Parameters need to be fully configured
        /// </summary>
        void Run();

        /// <summary>
        /// Called in context of the viewer, so that a plugin runs in a background thread
        /// </summary>
        void Cancel();

        /// <summary>
        /// Current cancel state
        /// </summary>
        bool IsCanceled {get;}

    }

    public abstract class PluginBase : IDataPlugin
    {
        /// <summary>
        /// Volatile so that a Cancel from the viewer thread is seen by Run on a background thread.
        /// </summary>
        protected volatile bool _cancel;

        public ProgressInformation ProgressInformation { get; private set; }

        /// <summary>
        /// Each call replaces ProgressInformation, so handlers subscribed before Init are lost;
        /// subscribe after it. OutParameters is not reset here.
        /// </summary>
        public void Init(DataStore ds, Parameters param, global::Data.Core.Environment env)
        {
            this.ProgressInformation = new ProgressInformation();
            this.DataStore = ds;
            this.InParameters = param;
            this.Environment = env;
        }

        protected DataStore DataStore { get; private set; }
        protected Parameters InParameters { get; private set; }
        /// <summary>
        /// Stays null until the derived plugin assigns it.
        /// </summary>
        public Parameters OutParameters { get; protected set; }
        protected global::Data.Core.Environment Environment { get; private set; }

        public bool IsCanceled
        {
            get
            {
                return this._cancel;
            }
        }

        /// <summary>
        /// This only sets the flag; Run has to poll IsCanceled and stop by itself.
        /// </summary>
        public virtual void Cancel()
        {
            this._cancel = true;
        }

        public abstract void Run();
    }
}

namespace Plugins
{
    /// <summary>
    /// An exception that, when thrown in a plugin, shows a message to the user and then terminates the run.
    /// </summary>
    public class PluginCanceledException : Exception
    {
    }

    /// <summary>
    /// Handlers for PluginCanceledException also catch this type.
    /// </summary>
    public class ReportVersionException : PluginCanceledException
    {
    }
}
