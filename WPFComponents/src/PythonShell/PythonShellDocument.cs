/*
 * Connects an IronPython engine to a shell editor document, so that Python output lands in the
 * document as tagged, read-only text and the user types code only after the last output. The
 * document swaps its Python scope when asked and sets the engine's sys.stdout to a WriterStream.
 * That stream records each write's range in a shared TaggedRangeStore and then appends the text on
 * the editor's dispatcher. The read-only boundary marks where the editable code starts, and the
 * document also has helpers to copy earlier lines into the input and to carry indentation onto a
 * new line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting.Hosting.Providers;
using Services.Python;
using Microsoft.Scripting.Hosting;
using WPFComponents.PythonShell.Language;
using WPFComponents.PythonShell.Language.Folding;
using WPFComponents.PythonShell.Tagging;

namespace WPFComponents.PythonShell
{
    /// <summary>
    /// Editor document for the shell; everything before ReadOnlyEndOffset is output or earlier
    /// commands, and everything after it is the code still being typed.
    /// </summary>
    public class PythonShellDocument : EditorDocument
    {
        /// <summary>
        /// Change type used for every output append; ShellRunner.IsReadOnlyOperation matches its
        /// Key so that output can be written while edits are otherwise blocked.
        /// </summary>
        class OutputInsert: ITextChangeType
        {

            #region IKeyedObject Members

            public string Key
            {
                get { return "OutputInsert"; }
            }

            #endregion

            #region ITextChangeType Members

            public string Description
            {
                get { return "Added output from the shell results"; }
            }

            #endregion

        }
        /// <summary>
        /// Object that is set as Python's sys.stdout; each write is tagged, appended, truncated if
        /// too long and locked by moving the read-only boundary to the end.
        /// </summary>
        public class WriterStream
        {
            private PythonShellDocument _document;
            private TaggedRangeStore _taggedRangeStore;
            private readonly Control _editor;

            /// <summary>
            /// Python's print reads and sets softspace on sys.stdout, so the property has to exist
            /// even though the class never uses it.
            /// </summary>
            public int softspace { get; set; }
            /// <summary>
            /// One shared change-type instance is enough because OutputInsert holds no state.
            /// </summary>
            static private OutputInsert _outputInsert = new OutputInsert();

            public WriterStream(PythonShellDocument document, TaggedRangeStore taggedRangeStore, Control editor)
            {
                _document = document;
                _taggedRangeStore = taggedRangeStore;
                _editor = editor;
            }

            /// <summary>
            /// The range is computed and stored before the dispatcher hop, from the length of the
            /// shown text after CRLF is folded to LF.
            /// </summary>
            public void Write(string buffer, string tag)
            {
                // The range starts at the document end as it is at the time of the call, not when
                // the dispatcher later runs the append.
                var range = CreateTextRangeFromBuffer(buffer);
                // Stored before the append so the tagger and the history can find the range as
                // soon as the text shows up.
                _taggedRangeStore.Add(range, tag);
                // We may be in the reader thread, so let's just do
                // this on the GUI thread
                _editor.Dispatcher.Invoke(new Action(() =>
                                                         {
                                                             //limit output
                                                             int originalLength = buffer.Length;
                                                             // Example: a 10000-char buffer is cut to its first
                                                             // 8000 chars and the truncation note is appended
                                                             // after it; the stored range covers only those 8000
                                                             // chars, not the note.
                                                             if (originalLength > MaxOuput)
                                                             {
                                                                 buffer = buffer.Substring(0, MaxOuput);
                                                             }
                                                             _document.AppendText(_outputInsert, buffer);
                                                             if (buffer.Length != originalLength)
                                                             {
                                                                 _document.AppendText(_outputInsert,
                                                                                      String.Format(
                                                                                          "\n\n(Text was truncated, original length: {0}, showing first {1} chars)",
                                                                                          originalLength, MaxOuput));
                                                             }

                                                             // Moving the boundary to the new end makes the
                                                             // output just written read-only, and it also clears
                                                             // the undo history through the property setter.
                                                             _document.ReadOnlyEndOffset = _document.CurrentSnapshot.TextRange.EndOffset;
                                                             // Don't fold errors
                                                             if (tag != "Exception" && buffer.Length > FoldingExpansionLengthLimit)
                                                             {
                                                                 // Large non-exception results get a manual outlining
                                                                 // node so they can be folded; the node spans the
                                                                 // stored range, the shown text.
                                                                 _document.OutliningManager.AddManualNode(
                                                                     new TextSnapshotRange(_document.CurrentSnapshot, range),
                                                                     new BigResultNodeDefinition(buffer));
                                                             }
                                                         }));
            }

            /// <summary>
            /// Mirrors the truncation in Write so the stored range has the length of the text that
            /// is actually shown, minus one for each CRLF pair.
            /// </summary>
            private TextRange CreateTextRangeFromBuffer(string buffer)
            {
                buffer = (buffer.Length > MaxOuput ? buffer.Substring(0, MaxOuput) : buffer).Replace("\r\n", "\n");
                int start = _document.CurrentSnapshot.TextRange.EndOffset;
                int end = start + buffer.Length;
                return new TextRange(start, end);
            }


            /// <summary>
            /// Lowercase name used by Python when it calls write on sys.stdout; plain output is
            /// always tagged "Output".
            /// </summary>
            public void write(string buffer)
            {
                Write(buffer, "Output");
            }
        }

        private WriterStream _writer;
        private ScriptWrapper _scriptWrapper;
        private ScriptEngine _engine;
        private PythonContext _pythonContext;
        private int _readOnlyEndOffset;
        /// <summary>
        /// Shared with the WriterStream and handed out through TaggedRangeStore to the tagger and
        /// the history.
        /// </summary>
        private readonly TaggedRangeStore _taggedRangeStore = new TaggedRangeStore();
        /// <summary>
        /// 2400 chars; only non-exception output longer than this gets a foldable outlining node.
        /// </summary>
        private const int FoldingExpansionLengthLimit = 20 * 120; // 20 lines of 120 chars
        /// <summary>
        /// Largest number of chars shown for a single write; anything past it is dropped and
        /// replaced by a note.
        /// </summary>
        private const int MaxOuput = 8000;


        public PythonShellDocument(ScriptWrapper scope, Control editor)
        {
            // Must run before SetOutputStream, which needs Engine, and the writer must exist
            // before stdout is pointed at it.
            InitializeScope(scope);
            _writer = new WriterStream(this, _taggedRangeStore, editor);
            TabSize = 8;
            SetOutputStream();
        }

        /// <summary>
        /// Disposes any previous wrapper and then rebuilds the engine, the Python context and the
        /// syntax language from the new wrapper, so completion uses the new scope.
        /// </summary>
        private void InitializeScope(ScriptWrapper scriptWrapper)
        {
            if (_scriptWrapper != null)
            {
                _scriptWrapper.Dispose();
            }
            _scriptWrapper = scriptWrapper;

            _engine = scriptWrapper.Engine;
            _pythonContext = (PythonContext)HostingHelpers.GetLanguageContext(Engine);
            Language = new PythonSyntaxLanguage(_scriptWrapper, _pythonContext);
        }

        public void ShowCompletion(IEditorView editorView)
        {
            ((PythonSyntaxLanguage)Language).CompletionProvider.RequestSession(editorView, false);
        }

        /// <summary>
        /// Has to be called again after each scope change, because the sys module belongs to the
        /// engine that InitializeScope just replaced.
        /// </summary>
        private void SetOutputStream()
        {
            var sys = IronPython.Hosting.Python.GetSysModule(Engine);
            sys.SetVariable("stdout", _writer);
        }

        internal TaggedRangeStore TaggedRangeStore
        {
            get { return _taggedRangeStore; }
         }

        /// <summary>
        /// Editable code runs from the read-only boundary to the document end; the range is empty
        /// right after output has been written.
        /// </summary>
        public TextRange CodeRange
        {
            get { return new TextRange(ReadOnlyEndOffset, CurrentSnapshot.TextRange.EndOffset); }
        }

        public string CodeText
        {
            get { return CurrentSnapshot.GetSubstring(CodeRange); }
            set
            {
                // Deleting and then appending uses the Replace type, which ShellRunner treats as a
                // change that keeps the history sequence going.
                DeleteText(TextChangeTypes.Replace, CodeRange);
                AppendText(TextChangeTypes.Replace, value);
            }
        }

        internal int ReadOnlyEndOffset
        {
            get { return _readOnlyEndOffset; }
            set
            {
                _readOnlyEndOffset = value;
                // Each move of the boundary drops the undo history, so undo can never reach text
                // that is now read-only.
                UndoHistory.Clear();
            }
        }

        public ScriptEngine Engine
        {
            get { return _engine; }
        }

        public ScriptWrapper ScriptWrapper
        {
            get { return _scriptWrapper; }
        }

        public PythonContext PythonContext
        {
            get { return _pythonContext; }
        }

        public void Write(string buffer, string tag)
        {
            _writer.Write(buffer, tag);
        }

        /// <summary>
        /// Uses the "Command"-tagged range under the offset if there is one, otherwise the whole
        /// line the offset is on.
        /// </summary>
        internal void CopyCurrentSelectionToInput(int offset)
        {
            TaggedRangeStore.TaggedTextRange tagged = _taggedRangeStore.GetTaggedInOffset(offset, "Command");
            if (tagged != null)
            {
                CopyToInput(tagged.Range);
            }
            else
            {
                CopyToInput(GetCurrentLineRange(offset));
            }
        }

        /// <summary>
        /// Removes every "&gt;&gt;&gt; " prompt, trims the text and appends it at the document end,
        /// where the editable code is.
        /// </summary>
        private void CopyToInput(TextRange range)
        {
            string text = CurrentSnapshot.GetSubstring(range);
            AppendText(TextChangeTypes.Custom,
                       text.Replace(ShellRunner.PS1, "").Trim());
        }

        private TextRange GetCurrentLineRange(int offset)
        {
            ITextSnapshotReader reader = CurrentSnapshot.GetReader(offset);
            reader.GoToCurrentSnapshotLineStart();
            int start = reader.Offset;
            reader.GoToCurrentSnapshotLineEnd();
            return new TextRange(start, reader.Offset);

        }

        /// <summary>
        /// Called after Enter in the middle of the code; it indents the new line with the previous
        /// line's leading tabs, plus one more if that line ended with a colon.
        /// </summary>
        internal void UpdateIndent(int offset)
        {
            ITextSnapshotReader reader = CurrentSnapshot.GetReader(offset);
            reader.GoToCurrentSnapshotLineStart();
            // At the start of the new line the two chars before the reader are the end of the
            // previous line and the newline, so ":\n" trims to ":".
            bool wasInColon = (reader.PeekTextReverse(2).Trim() == ":");
            int newOffset = reader.Offset;
            reader.GoToPreviousSnapshotLineEnd();
            reader.GoToCurrentSnapshotLineStart();
            // Example: if the previous line is "\tif x:" this starts as "\t", the loop adds one
            // tab and "\t\t" is inserted.
            string indentString = wasInColon ? "\t" : "";
            
            // add indendts as before
            while (reader.IsCharacterWhitespace && reader.ReadCharacter() == '\t')
            {
                indentString += '\t';
            }
            // The tabs are inserted at the start of the new line, the offset saved before the
            // reader moved back a line.
            InsertText(TextChangeTypes.Indent, newOffset, indentString);
        }

        /// <summary>
        /// Replaces the scope, then rebinds stdout on the new engine, then prints a restart banner
        /// and a new prompt, in that order.
        /// </summary>
        public void RestartWithNewScope(ScriptWrapper value)
        {
            InitializeScope(value);
            SetOutputStream();
            Write("\n =========================== RESTART =========================== \n", "Banner");
            Write(ShellRunner.PS1, ShellRunner.PromptTag);
        }

    }
}
