/*
 * Hosts the Python shell editor and runs it. Shell makes one ShellRunner the first time a script
 * arrives and after that sends later scripts and project changes to it. ShellRunner binds the
 * editor to a PythonShellDocument and code executer and watches document text changes. It decides
 * when Enter should run code, copy an earlier line into the input or indent a new line, and it
 * blocks edits inside the read-only area or while code runs. It also adds key bindings for history
 * navigation, interrupt and Home, and writes banners and prompts when the scope or project
 * changes.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using System.Windows;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining;
using Services.Python;
using WPFComponents.PythonShell.History;
using WPFComponents.PythonShell.Language;
using WPFComponents.PythonShell.Language.Folding;
using WPFComponents.PythonShell.Tagging;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.PythonShell
{
    public partial class Shell : UserControl
    {
        /// <summary>
        /// Created on the first ScriptUpdated call and reused after that; it stays null when there
        /// is no view model.
        /// </summary>
        private ShellRunner _runner;

        /// <summary>
        /// Partial Constructor
        /// </summary>
        /// <param name="vm">Data Context</param>
        public Shell(IPythonShellViewModel vm)
        {   
            //--> Needs to stay on top 
            InitializeComponent();
            DataContext = vm;
            if (vm != null)
            {
                // ScriptUpdated has to run before ProjectChanged, because ProjectChanged
                // dereferences _runner, which only the first ScriptUpdated call creates.
                vm.OnScriptUpdated += ScriptUpdated;
                vm.OnProjectChanged += ProjectChanged;

                //-- Init from the (possible) delayed loaded last saved script
                ScriptUpdated(vm.ScriptWrapper);
                ProjectChanged(vm.SelectedProject);
            }
            
            //--> End of constructor
        }

        /// <summary>
        /// Forwards the project change to the runner so it can print a banner and a prompt.
        /// </summary>
        private void ProjectChanged(Data.ProjectState projectState)
        {
            _runner.NotifyNewDataStore(projectState);
        }

        private void ScriptUpdated(ScriptWrapper scriptScope)
        {
            if (_runner != null)
            {
                _runner.RestartWithNewScope(scriptScope);
            }
            else
            {
                // runner doesn't exist, this is our first script
                _runner = new ShellRunner(editor, scriptScope);
             }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetFocus();
        }

        public void SetFocus()
        {
            editor.Focus();
        }
    }

    /// <summary>
    /// Turns editor events into shell behaviour; _isRunning is set between the executer's
    /// CodeExecuting and CodeExecuted events and blocks all edits except output.
    /// </summary>
    public class ShellRunner : IDisposable
    {
        private readonly SyntaxEditor _editor;
        private readonly PythonShellDocument _document;
        private readonly CodeExecuter _executer;
        private readonly HistoryContainer _historyContainer;
        private bool _isRunning;
        /// <summary>
        /// Starts as Guid.Empty and is used to skip banners when the same project is reported
        /// again.
        /// </summary>
        private Guid _currentProjectState;

        public const string PS1 = ">>> ";
        public const string PromptTag = "ShellPrompt";

        public ShellRunner(SyntaxEditor editor, ScriptWrapper scope)
        {
            _editor = editor;
            // The document must be attached to the editor before the executer and history are
            // built on it.
            _document = new PythonShellDocument(scope, _editor);
            _editor.Document = _document;
            _executer = new CodeExecuter(_document);
            // History uses the same tagged ranges as the document, so it can find earlier
            // commands.
            _historyContainer = new HistoryContainer(_document.TaggedRangeStore);

            _executer.CodeExecuting += OnExecuterCodeExecuting;
            _executer.CodeExecuted += OnExecuterCodeExecuted;

            HookEditorEvents();
            HookCommandBindings();
        }

        private void HookEditorEvents()
        {
            _editor.DocumentTextChanging += OnEditorDocumentTextChanging;
            _editor.DocumentTextChanged += OnEditorDocumentTextChanged;
        }

        private void HookCommandBindings()
        {
            // Alt+P and Alt+N step through history, Ctrl+C interrupts running code and Home is
            // rebound to NavigateHomeCommand.
            _editor.InputBindings.Add(
                new KeyBinding(
                    new HistoryNavigateCommand(_historyContainer, _document, HistoryNavigateCommand.Direction.Previous),
                    Key.P, ModifierKeys.Alt));
            _editor.InputBindings.Add(
                new KeyBinding(
                    new HistoryNavigateCommand(_historyContainer, _document, HistoryNavigateCommand.Direction.Next),
                    Key.N, ModifierKeys.Alt));
            _editor.InputBindings.Add(new KeyBinding(new KeyboardInterruptCommand(_executer, _editor), Key.C, ModifierKeys.Control));
            _editor.InputBindings.Add(new KeyBinding(new NavigateHomeCommand(_editor), Key.Home, ModifierKeys.None));
        }

        /// <summary>
        /// Runs after a change has been applied, unlike OnEditorDocumentTextChanging, which can
        /// still cancel it.
        /// </summary>
        private void OnEditorDocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
        {
            // All typing breaks history sequence
            if (e.TextChange.Type != TextChangeTypes.Replace)
            {
                // History navigation replaces the code with the Replace type, so only other
                // changes end the current history sequence.
                _historyContainer.ClearSequence();
            }

            // Enter is the default, in the middle of the line shouldn't trigger execution
            if (e.TextChange.Type == TextChangeTypes.Enter)
            {
                
                // Enter at the very end of the document runs the code, while Enter anywhere else
                // only indents the new line.
                if (!IsInlineEditing(e))
                    _executer.Execute();
                else
                {
                    _document.UpdateIndent(e.ChangedSnapshotRange.EndOffset);
                    // Returning here skips the completion check for an Enter that was only an
                    // indent.
                    return;
                }
            }
            // Typing a dot opens the completion session for the active view.
            if (e.TypedText == ".")
            {
                _document.ShowCompletion(_editor.ActiveView);
             }

         }

        /// <summary>
        /// True when the change did not end at the document end, meaning Enter was pressed inside
        /// the code and not after it.
        /// </summary>
        private bool IsInlineEditing(EditorSnapshotChangedEventArgs e)
         {
             return e.ChangedSnapshotRange.EndOffset != _document.CurrentSnapshot.TextRange.EndOffset;
         }

        /// <summary>
        /// Runs before a change is applied; setting e.Cancel keeps the change out of the document.
        /// </summary>
        private void OnEditorDocumentTextChanging(object sender, EditorSnapshotChangingEventArgs e)
        {
            if (IsReadOnlyOperation(e))
            {
                // Any change judged read-only is cancelled first, and Enter can then still trigger
                // another action below.
                e.Cancel = true;
                // Changes during run should be blocked, not trigger another command execution
                if (_isRunning)
                {
                    return;
                }

                if (e.TextChange.Type == TextChangeTypes.Enter)
                {
                    // Example: with the boundary at 100 and the 4-char prompt, Enter at 97 is on
                    // the prompt itself, so it runs the code; Enter at 50 copies that earlier
                    // line.
                    if (GetOffset(e) >= _document.CodeRange.StartOffset - ShellRunner.PS1.Length)
                    {
                        _document.AppendText(TextChangeTypes.Custom, "\n");
                        _executer.Execute();
                    }
                    else
                    {
                        CopyCurrentSelectionToInput(e);
                    }
                }
            }
            else
            {
                // Check for newline on one line commands that belong to a sequence 
                if ((e.TextChange.Type == TextChangeTypes.Enter) && (GetOffset(e) < _document.CodeRange.EndOffset))
                {
                    // Enter inside the code of a one-liner runs it at once instead of splitting
                    // the line.
                    if (_executer.IsOneLiner(_document.CodeText))
                    {
                        e.Cancel = true;
                        _document.AppendText(TextChangeTypes.Custom, "\n");
                        _executer.Execute();

                    }
                }
            }
        }

        private void CopyCurrentSelectionToInput(EditorSnapshotChangingEventArgs e)
        {
            _document.CopyCurrentSelectionToInput(GetOffset(e));
        }

        /// <summary>
        /// The first operation's start offset is where the change happens.
        /// </summary>
        private int GetOffset(EditorSnapshotChangingEventArgs e)
        {
            return e.TextChange.Operations[0].StartOffset;
        }

        /// <summary>
        /// Output inserts always pass; otherwise any change during a run, or one starting before
        /// the read-only boundary, counts as read-only.
        /// </summary>
        private bool IsReadOnlyOperation(EditorSnapshotChangingEventArgs e)
        {
            if (e.TextChange.Type.Key == "OutputInsert")
            {
                // This is not read only, this is out inserting the output
                return false;
            }

            if (_isRunning)
            {
                return true;
            }
            if (_document.ReadOnlyEndOffset > GetOffset(e))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records the code in history before the run starts and switches the editor to a wait
        /// cursor on its dispatcher.
        /// </summary>
        private void OnExecuterCodeExecuting(object sender, CodeExecuter.ExecutedCodeEventArgs e)
        {
            _historyContainer.Add(e.Code, e.CodeRange);
            _isRunning = true;

            _editor.Dispatcher.Invoke(new Action(() =>
                {
                    _editor.Caret.SuspendBlinking(false);
                    _editor.ForceCursor = true;
                    _editor.Cursor = Cursors.Wait;
                }));
         }

        private void OnExecuterCodeExecuted(object sender, CodeExecuter.ExecutedCodeEventArgs e)
        {
            // Clears the running flag first so editing works again, then restores the caret and
            // cursor on the dispatcher.
            _isRunning = false;
            _editor.Dispatcher.Invoke(new Action(() =>
                {
                    _editor.Caret.ResumeBlinking();
                    _editor.ForceCursor = false;
                    _editor.Cursor = Cursors.IBeam;
                }));
        }

        /// <summary>
        /// Implements the <see cref="M:System.IDisposable.Dispose" /> by unhooking from editor events.
        /// </summary>
        public void Dispose()
        {
            _editor.DocumentTextChanged -= OnEditorDocumentTextChanged;
            _editor.DocumentTextChanging -= OnEditorDocumentTextChanging;
        }

        public void RestartWithNewScope(ScriptWrapper value)
        {
            _document.RestartWithNewScope(value);
        }

        /// <summary>
        /// A null project always prints a banner; a project with the same Guid as the last one
        /// prints nothing, not even a prompt.
        /// </summary>
        public void NotifyNewDataStore(Data.ProjectState newProject)
        {
           if (newProject == null)
            {
                _document.Write("\n ============== 'ds' is now set to nothing =========== \n", "Banner");
            }
            else
            {
                //Render for new scripts
                if (newProject.Guid == this._currentProjectState)
                    return;

                this._currentProjectState = newProject.Guid;

                _document.Write(
                    string.Format("\n ============== 'ds' is now set to project: {0} =========== \n", newProject.Name),
                    "Banner");
            }
            // Every path that reaches this line ends with a new prompt, so the user can type again
            // after the banner.
            _document.Write(PS1, PromptTag);
        }
    }
}
