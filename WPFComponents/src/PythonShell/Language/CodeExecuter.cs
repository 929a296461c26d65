/*
 * Runs the Python code typed after the shell prompt and writes prompts, indentation and errors
 * back into the shell document. On Enter, Execute uses the interactive parse result to choose
 * between writing a new prompt, starting a run, or continuing a block with indentation. A complete
 * submission runs on a new background thread against the shell's script scope. CodeExecuting is
 * raised before the run and CodeExecuted after it, even after a failure, and the constructor's own
 * CodeExecuted handler writes the next prompt. Abort interrupts a running thread or, when idle,
 * echoes a KeyboardInterrupt at the input line.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using ActiproSoftware.Text;
using Common.Resources;
using IronPython.Runtime.Operations;
using Logic.Services.Plugins;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using WPFComponents.PythonShell.Tagging;

namespace WPFComponents.PythonShell.Language
{
    internal class CodeExecuter
    {
        private readonly PythonShellDocument _document;
        private Thread _executionThread;

        public CodeExecuter(PythonShellDocument document)
        {
            _document = document;
            WritePrompt();

            CodeExecuted += AddPromptOnCodeExecuted;
        }

        public event EventHandler<ExecutedCodeEventArgs> CodeExecuting;
        public event EventHandler<ExecutedCodeEventArgs> CodeExecuted;

        private void WritePrompt()
        {
            _document.Write(">>> ", PredefinedTags.ShellPrompt.ToString());
        }

        private void WriteIndent(int indent)
        {
            for (var i = 0; i < indent; i++)
            {
                _document.AppendText(TextChangeTypes.Indent, "\t");
            }
        }

        private void Write(string buffer, string tag)
        {
            _document.Write(buffer, tag);
        }

        public bool IsValid(string code)
        {
            ScriptCodeParseResult result = GetCodeProperties(CreateScriptSourceFromString(code));
            return (result != ScriptCodeParseResult.Invalid);
        }

        public bool IsEmpty(string code)
        {
            return string.IsNullOrEmpty(code.Trim());
        }

        public bool ShouldExecute(string code)
        {
            return IsComplete(code);
        }

        public void Execute()
        {
            string code = _document.CodeText;
            TextRange codeRange = _document.CodeRange;

            // Blank or comment-only input is neither parsed nor run; the read-only boundary is
            // still advanced so the new prompt follows it.
            if (IsEmpty(code) || IsComment(code)) //Just press enter
            {
                SyncReadOnlyOffset();
                WritePrompt();
            }
            else
            {
                if (ShouldExecute(code))
                {
                    SyncReadOnlyOffset();
                    RunCode(code, codeRange);
                }
                else //Should not execute code
                {
                    // Incomplete input is not run; the input line is continued with tabs matching
                    // the block depth worked out by GetNextIndent.
                    WriteIndent(GetNextIndent(code));
                }
            }
        }

        private bool IsComment(string code)
        {
            // True when every non-blank line starts with '#'; input with no non-blank lines also
            // counts, since All is true on an empty sequence.
            return code.Split('\n').Select(l => l.Trim()).Where(l => l != "").All(l => StringOps.startswith(l, "#"));
        }

        private int GetNextIndent(string code)
        {
            // Example: "if x:\n\tfor y in z:\n" loses its trailing newline; the last line has one
            // leading tab and ends with ':', so two tabs are returned.
            string adaptedCode = code.TrimEnd('\n');
            string lastLine = adaptedCode.Split('\n').LastOrDefault();

            if (String.IsNullOrEmpty(lastLine) || (lastLine.Trim() == ""))
                return 0;

            int indent = ExtractIndent(lastLine);

            if (lastLine.EndsWith(":"))
                return indent + 1;

            return indent;
        }

        private static int ExtractIndent(string line)
        {
            // Only leading tab characters count; indentation made of spaces gives 0.
            return line.TakeWhile(c => c == '\t').Count();
        }

        private void SyncReadOnlyOffset()
        {
            // Called before output or a prompt is written, so the submitted code ends up inside
            // the part of the document marked read-only.
            _document.ReadOnlyEndOffset = _document.CodeRange.EndOffset;
        }

        private void RunCode(string code, TextRange codeRange)
        {
            _executionThread = new Thread(ExecuteCode)
                                   {
                                       Name = (-1).ToString()
                                   };
            // The range, not the text, is handed over; ExecuteCode reads the text again from the
            // document's current snapshot on the new thread.
            _executionThread.Start(codeRange);
        }

        public void Abort()
        {
            var thread = _executionThread; //Copy to avoid sync problems
            if (thread != null && thread.IsAlive)
            {
                Write("\n", "");
                // The abort surfaces inside ExecuteCode's catch block, which prints it and raises
                // CodeExecuted, so the usual prompt follows.
                thread.Abort(new KeyboardInterruptException("")); //Execution Thread
            }
            else
            {
                // With nothing running, the pending input is tagged as a command and placed behind
                // the read-only offset. A KeyboardInterrupt line and a new prompt follow, so the
                // input is dropped rather than executed.
                _document.TaggedRangeStore.Add(_document.CodeRange, PredefinedTags.Command.ToString());
                SyncReadOnlyOffset();
                Write("\n" + "KeyboardInterrupt" + "\n", PredefinedTags.Exception.ToString());
                WritePrompt();
            }
        }

        private void ExecuteCode(object codeRangeObj)
        {
            var codeRange = (TextRange) codeRangeObj;
            string code = _document.CurrentSnapshot.GetSubstring(codeRange, LineTerminator.CarriageReturnNewline);
            ScriptSource source = CreateScriptSourceFromString(code);

            try
            {
                // Both events are raised on this background thread, not on the thread that called
                // Execute.
                OnCodeExecuting(new ExecutedCodeEventArgs(code, codeRange));
                source.Execute(_document.ScriptWrapper.Scope);
                OnCodeExecuted(new ExecutedCodeEventArgs(code, codeRange));
            }
            catch (Exception ex)
            {
                // A plugin-support failure also shows a message box, built from resource strings,
                // listing each unsupported plugin with the feature it needs; the error is then
                // printed like any other.
                if (ex is NotSupportedPluginsException)
                {
                    StringBuilder message = new StringBuilder();
                    var pluginName = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionPluginName");
                    var featRequired = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionFeatureNeeded");
                    foreach (var plugin in ((NotSupportedPluginsException)ex).UnsupportedPlugins)
                    {
                        message.Append(String.Format("{0}: {1}, {2}: {3}", pluginName, plugin.Key, featRequired, plugin.Value));
                        message.Append(Environment.NewLine);
                    }
                    var initialMessage = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionLackingPluginsErrorMessage");
                    var innerMessage = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionDetails");
                    var title = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionTitle");
                    MessageBox.Show(initialMessage + Environment.NewLine + Environment.NewLine
                        + innerMessage + ": " + Environment.NewLine + message, title);
                }
                PrintExecption(ex);
                // Raising CodeExecuted after a failure as well means the prompt-writing handler
                // runs, so the shell is never left without a prompt.
                OnCodeExecuted(new ExecutedCodeEventArgs(code, codeRange));
            }
        }

        private void PrintExecption(Exception ex)
        {
            string strError =
                _document.Engine.GetService<ExceptionOperations>().FormatException(ex);
            // CRLF in the formatted traceback becomes LF, and a trailing newline puts the next
            // prompt on its own line.
            Write(strError.Replace("\r\n", "\n") + "\n", PredefinedTags.Exception.ToString());
        }

        private ScriptCodeParseResult GetCodeProperties(ScriptSource command)
        {
            return command.GetCodeProperties(_document.Engine.GetCompilerOptions(_document.ScriptWrapper.Scope));
        }

        private ScriptSource CreateScriptSourceFromString(string code)
        {
            // The interactive source kind lets the parser report unfinished blocks as incomplete
            // rather than invalid, which IsComplete relies on.
            return _document.ScriptWrapper.Engine.CreateScriptSourceFromString(code, SourceCodeKind.InteractiveCode);
        }

        public bool IsOneLiner(string code)
        {
            string adaptedCode = code.Trim();
            // Trimming first drops trailing newlines, so a single header line such as "if x:" is
            // never a one-liner.
            if ((GetNumberOfLines(adaptedCode) == 1) && (IsComplete(adaptedCode)))
            {
                return true;
            }
            return false;
        }

        private bool IsComplete(string code)
        {
            ScriptCodeParseResult properties = GetCodeProperties(CreateScriptSourceFromString(code));

            // An incomplete result counts as complete only once the code ends in an empty line or
            // a tab-only line, that is, the Enter that closes a block. Every other result, invalid
            // ones included, counts as complete, so parse errors come from the engine at run time.
            if ((properties == ScriptCodeParseResult.IncompleteStatement) ||
                (properties == ScriptCodeParseResult.IncompleteToken))
            {
                if (code.EndsWith("\n\n") || code.EndsWith("\n" + "\t" + "\n"))
                    return true;
                else
                    return false;
            }
            return true;
        }

        private int GetNumberOfLines(string code)
        {
            return code.Split('\n').Length;
        }

        private int GetNumberOfEmtpyLines(string code)
        {
            var nonWhitespace = code.Split('\n').Reverse().Select(s => string.IsNullOrEmpty(s.Trim()));
            int count = 0;

            foreach (var whitespace in nonWhitespace)
                if (whitespace)
                    count++;
                else
                    return count;

            return count;
        }

        private void OnCodeExecuting(ExecutedCodeEventArgs e)
        {
            var handler = CodeExecuting;
            if (handler != null)
                handler(this, e);
        }

        private void OnCodeExecuted(ExecutedCodeEventArgs e)
        {
            var handler = CodeExecuted;
            if (handler != null)
                handler(this, e);
        }

        private void AddPromptOnCodeExecuted(object sender, ExecutedCodeEventArgs e)
        {
            WritePrompt();
        }

        public class ExecutedCodeEventArgs : EventArgs
        {
            public ExecutedCodeEventArgs(string code, TextRange codeRange)
            {
                Code = code;
                CodeRange = codeRange;
            }

            public string Code { get; private set; }
            public TextRange CodeRange { get; private set; }
        }
    }
}
