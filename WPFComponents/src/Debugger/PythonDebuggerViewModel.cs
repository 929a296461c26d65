/*
 * Drives a step debugger for an IronPython script shown in a WPF view. The constructor gets an
 * engine and scope from a plugin, then reads the file into ScriptText along with a table of
 * character offsets per line. RunScript executes that text with OnTracebackReceived installed as
 * the trace hook. For each trace event the hook may switch to another file, reports the current
 * line as a character range through OnSelectionChanged, and may block the script thread on a
 * static AutoResetEvent. The static step commands set a shared state and signal that event, and
 * Release stops all further pausing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Data;
using IronPython.Runtime.Exceptions;
using Logic.Services.Plugins;
using Plugins;
using Services.Logger;
using Services.Trace;
using WPFComponents.Utils.MVVM;
using WPFComponents.Debugger.Watcher;
using IronPython.Hosting;
using Services.Python;

namespace WPFComponents.Debugger
{
    public class PythonDebuggerViewModel : INotifyPropertyChanged, IDebuggerViewModel
    {
        private const string SCRIPTTEXT = "ScriptText";
        private const string FILEPATH = "FilePath";

        public event SelectionDelegate OnSelectionChanged;
        public event Action OnClose;

        private string _scriptText;
        private string _filePath;
        private int _startRange;
        private int _endRange;
        private ScriptWrapper _scriptWrapper;
        /// <summary>
        /// Static, so it is shared by every instance; each constructor replaces it, and the static
        /// commands signal whichever event was created last.
        /// </summary>
        private static AutoResetEvent _event;
        private int _lastLine;
        private string _methodName;
        private volatile bool _released;
        private PythonDebuggerWatcherViewModel _pythonDebuggerWatcher;
        enum OperationHandleEnum
        {
            None,
            StepIn,
            StepOver,
            RunToBreakPoint,
        };

        /// <summary>
        /// Static like the event, so the constructor resets it to None for each new debugger.
        /// </summary>
        private static OperationHandleEnum _CurrentState;

        public PythonDebuggerWatcherViewModel PythonDebuggerWatcher 
        {
            get
            {
                return _pythonDebuggerWatcher;
            }
            set
            {
                _pythonDebuggerWatcher = value;
                OnPropertyChanged("PythonDebuggerWatcher");
            }
        }

        public string ScriptText
        {
            get
            {
                return _scriptText;
            }
            set
            {
                _scriptText = value;
                OnPropertyChanged(SCRIPTTEXT);
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
                OnPropertyChanged(FILEPATH);
            }
        }
        /// <summary>
        /// Character offsets into ScriptText: for a 1-based line k, _lines[k-1] is where it starts
        /// and _lines[k] where it ends.
        /// </summary>
        private List<int> _lines;
        public List<int> BreakPoints
        {
            get;
            private set;
        }
        /// <summary>
        /// Breakpoint lists saved per file path while another file is being shown.
        /// </summary>
        private Dictionary<string, List<int>> _breakPointsInFiles;

        /// <summary>
        /// Each read builds a new command, but all of them act on the static state and event.
        /// </summary>
        public static ICommand StepIn { get { return new ActionCommand(StepInOperation, CanPerformOperation); } }
        public static ICommand StepOver { get { return new ActionCommand(StepOverOperation, CanPerformOperation); } }
        public static ICommand RunToBreakPoint { get { return new ActionCommand(RunToBreakPointOperation, CanPerformOperation); } }

        public PythonDebuggerViewModel(string filePath, ProjectState state)
        {
            _event = new AutoResetEvent(false);
            FilePath = string.Empty;
            _methodName = string.Empty;
            _lines = new List<int>();
            _startRange = 0;
            _endRange = 0;
            _lastLine = -1;
            _CurrentState = OperationHandleEnum.None;
            BreakPoints = new List<int>();
            _breakPointsInFiles = new Dictionary<string, List<int>>();
            // The plugin is only prepared in debug mode to obtain the engine and scope; the script
            // itself runs later in RunScript.
            PythonDataPlugin plugin = new PythonDataPlugin(filePath, false, PythonDataPlugin.RunMode.Script, ScriptExecutionSource.RunScript);
            plugin.Init(state.DataStore, new Data.Core.Parameters(), new Data.Core.Environment());
            _scriptWrapper = plugin.Debug();
            PythonDebuggerWatcher = new PythonDebuggerWatcherViewModel();
            
            PythonDebuggerWatcher.ScriptScope = _scriptWrapper.Scope;
            FilePath = filePath;
            InitializeFile();
        }

        public void RunScript(object dummy)
        {
            try
            {
               // Execute returns only when the script ends, and every pause inside the hook keeps
               // this calling thread blocked.
               IronPython.Hosting.Python.SetTrace(_scriptWrapper.Engine, OnTracebackReceived);
               _scriptWrapper.Engine.Execute(ScriptText, _scriptWrapper.Scope);
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            // Raised whether the script finished normally or failed with a logged exception.
            if (OnClose != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// Runs on the script thread for every trace event and blocks on the shared event until a
        /// step command or Release sets it. One Set releases only one wait.
        /// </summary>
        private TracebackDelegate OnTracebackReceived(TraceBackFrame frame, string result, object payload)
        {
            // Only real file names that differ from the shown file cause a switch; names beginning
            // with '<' are not read from disk.
            if (!string.IsNullOrEmpty(frame.f_code.co_filename)
                   && frame.f_code.co_filename[0] != '<'
                   && FilePath != frame.f_code.co_filename)
            {
                List<int> breakPointsInFile;
                if (!_breakPointsInFiles.TryGetValue(FilePath, out breakPointsInFile))
                {
                    breakPointsInFile = new List<int>();
                    _breakPointsInFiles.Add(FilePath, breakPointsInFile);
                }
                // The old file's breakpoints are saved before FilePath changes, and the new file's
                // saved list, if any, is restored.
                breakPointsInFile.Clear();
                breakPointsInFile.AddRange(BreakPoints);
                FilePath = frame.f_code.co_filename;
                BreakPoints.Clear();
                if (_breakPointsInFiles.TryGetValue(FilePath, out breakPointsInFile))
                {
                    BreakPoints.AddRange(breakPointsInFile);
                }
                InitializeFile();
            }

            int currentLine = (int)frame.f_lineno;
            _startRange = _lines[currentLine - 1];
            _endRange = _lines[currentLine];
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(_startRange, _endRange);
            }
            // The very first event behaves as a step in, so the script pauses on its first line.
            if (_CurrentState == OperationHandleEnum.None)
            {
                _CurrentState = OperationHandleEnum.StepIn;
            }
            // Step over tracks one called function by name: its inner events pass without pausing,
            // and once its return clears the name, the next event switches to StepIn and pauses.
            if (_CurrentState == OperationHandleEnum.StepOver)
            {
                if (result == "call" && _methodName == string.Empty)
                {
                    _methodName = frame.f_code.co_name;
                }
                else if (result == "return" && _methodName == frame.f_code.co_name)
                {
                    _methodName = string.Empty;
                }
                else if (_methodName == string.Empty)
                {
                    _CurrentState = OperationHandleEnum.StepIn;
                }
            }

            // The scope is reassigned asynchronously on the UI thread so the watcher can refresh
            // its variables without blocking this thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { _pythonDebuggerWatcher.ScriptScope = _scriptWrapper.Scope; }));

            // Several events can arrive for one line, for example a call and then a line event;
            // this check pauses only once per line change.
            if (_lastLine != currentLine && !_released)
            {
                if (_CurrentState == OperationHandleEnum.StepIn)
                {
                    _event.WaitOne();
                }
                else if (_CurrentState == OperationHandleEnum.RunToBreakPoint && BreakPoints.Contains(currentLine - 1))
                {
                    // Breakpoints hold zero-based line numbers; the line reached is 1-based.
                    _event.WaitOne();
                }
                _lastLine = currentLine;
            }
            // Returning the hook keeps tracing active inside newly entered frames.
            return new TracebackDelegate(OnTracebackReceived);
        }

        /// <summary>
        /// Called when the window closes: the script pauses no more and, if paused, runs on to its end.
        /// </summary>
        public void Release()
        {
            // Set wakes only a wait already in progress; the flag keeps the hook from ever waiting
            // again.
            _released = true;
            _event.Set();
        }

        private static void StepInOperation()
        {
            _CurrentState = OperationHandleEnum.StepIn;
            _event.Set();
        }

        private static void StepOverOperation()
        {
            _CurrentState = OperationHandleEnum.StepOver;
            _event.Set();
        }

        private static void RunToBreakPointOperation()
        {
            _CurrentState = OperationHandleEnum.RunToBreakPoint;
            _event.Set();
        }

        /// <summary>
        /// The step commands are always enabled.
        /// </summary>
        private static bool CanPerformOperation()
        {
            return true;
        }

        private void InitializeFile()
        {
            try
            {
                _lines.Clear();
                _lines.Add(0);
                int currentLineLength = 0;
                StringBuilder fileContents = new StringBuilder();
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    currentLineLength += line.Length + 1;
                    _lines.Add(currentLineLength);
                    fileContents.AppendLine(line);
                }
                // Adds one more entry past the end of the last line.
                _lines.Add(currentLineLength + 1);
                ScriptText = fileContents.ToString();
            }
            catch (Exception ex)
            {
                // On a read failure the error is logged and ScriptText keeps its previous value.
                TraceService.Trace(TraceLevel.Error, "Failed reading data from file {0} reason: {1}", FilePath, ex.Message);
                ServiceLog.Error(ex);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
