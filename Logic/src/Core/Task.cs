using System;
using System.Globalization;
using System.Threading;

namespace Logic.Core
{
    /// <summary>
    /// Represents a task that can be operated by a task manager
    /// </summary>
    public class Task
    {
        #region Fields

        /// <summary>
        /// An object for locking the task in its status changing actions
        /// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// A thread that will run the operation.
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// An action that will be called when task is performed 
        /// </summary>
        private readonly Action _action;

        /// <summary>
        /// Defines if the task will be performed synchronously
        /// </summary>
        private readonly OperationThread _operationThread;

        /// <summary>
        /// A name shown when task's status is written to logs
        /// </summary>
        private readonly string _name;

        #endregion


        /// <summary>
        /// Creates new task with the given parameters.
        /// Doesn't start the task.
        /// </summary>
        /// <param name="action">The action that will be called to perform the task</param>
        /// <param name="operationThread">Defines on which thread the task should be performed</param>
        public Task(Action action, OperationThread operationThread) : this(action, operationThread, string.Empty) { }

        /// <summary>
        /// Creates new task with the given parameters.
        /// Doesn't start the task.
        /// </summary>
        /// <param name="action">The action that will be called to perform the task</param>
        /// <param name="operationThread">Defines on which thread the task should be performed</param>
        /// <param name="name">The task name that will be shown when writing to logs or other purposes</param>
        public Task(Action action, OperationThread operationThread, string name)
        {
            _action = action;
            _operationThread = operationThread;
            _name = name;

            // Every task starts here, and Start accepts only this state, so a Task object can run
            // at most once.
            TaskStatus = Status.Initialized;
        }

        /// <summary>
        /// All the status types of a task.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Task was initialized
            /// </summary>
            Initialized,
            
            /// <summary>
            /// Task has been started
            /// </summary>
            Started,

            /// <summary>
            /// Task has been stopped
            /// </summary>
            Stopped,
            
            /// <summary>
            /// Task has been finished
            /// </summary>
            Finished,
            
            /// <summary>
            /// Task has been finished with error
            /// </summary>
            FinishedWithError,

            // Other names callers use for the same states.
            Running = Started,
            Faulted = FinishedWithError
        }
        
        /// <summary>
        /// Gets the task status
        /// </summary>
        public Status TaskStatus { get; private set; }

        /// <summary>
        /// Sets the culture info to use.
        /// </summary>        
        public void SetCultureInfo(CultureInfo cultureInfo)
        {
            // This only has an effect once Start has created the worker thread, which happens only
            // for Async tasks. Before Start, or for Calling tasks, the call does nothing.
            if (_thread != null)
                _thread.CurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Starts the task and sets its status accordingly.
        /// </summary>
        public void Start()
        {
            // The lock makes the status check and the change to Started one atomic step, so two
            // concurrent Start calls cannot both run the action.
            lock (_syncObj)
            {
                if (TaskStatus != Status.Initialized)
                    throw new InvalidOperationException("Task was already started");

                TaskStatus = Status.Started;

                // A Calling task runs its action inside the lock, so a Stop from another thread
                // waits until the action returns.
                if (_operationThread == OperationThread.CallingThread)
                    StartCalling();
                else if (_operationThread == OperationThread.Async)
                    StartAsync();

            }

        }

        /// <summary>
        /// Runs the task on the calling thread.
        /// This call will block until the operation finished.
        /// Task's status will be changed respectively.
        /// </summary>
        private void StartCalling()
        {
            // On this path any exception is swallowed and the status becomes FinishedWithError,
            // otherwise Finished.
            try
            {
                _action.Invoke();
            }
            catch
            {
                TaskStatus = Status.FinishedWithError;
            }
            finally
            {
                if (TaskStatus != Status.FinishedWithError)
                    TaskStatus = Status.Finished;
            }
        }

        /// <summary>
        /// Runs the task on a different thread.
        /// This call wont block until the operation finished.
        /// Task's status will be changed respectively.
        /// </summary>
        private void StartAsync()
        {

            // A background thread does not keep the process alive at exit. The apartment state
            // must be set before Start, because SetApartmentState throws once the thread has
            // started.
            _thread = new Thread(DoWork) { Name = _name, IsBackground = true };
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            
        }

        /// <summary>
        /// Stops the task and sets its status accordingly.
        /// </summary>
        public void Stop()
        {
            // Exceptions are swallowed, for example when the thread changes state between the
            // check and Abort.
            try
            {
                lock (_syncObj)
                {
                    // The status becomes Stopped even when there is no thread or it has already
                    // finished. The thread is aborted only while it is running.
                    TaskStatus = Status.Stopped;
                    if (_thread != null && _thread.IsAlive &&
                        (_thread.ThreadState & ThreadState.AbortRequested) == 0)
                        _thread.Abort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Performs the work on the thread
        /// </summary>
        private void DoWork()
        {
            try
            {
                _action.Invoke();
                // This is reached only if the action returns without throwing.
                TaskStatus = Status.Finished;                
            }
            catch (ThreadAbortException)
            {
                // An Abort from Stop lands here. The runtime re-raises ThreadAbortException at the
                // end of this block, so nothing after it runs on this thread.
                TaskStatus = Status.Stopped;
            }
            catch
            {
                TaskStatus = Status.FinishedWithError;                
            }
        }
    }
}
