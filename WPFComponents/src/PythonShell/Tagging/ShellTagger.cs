/*
 * Colors the shell document by giving classification tags to the ranges that WriterStream recorded
 * in the document's TaggedRangeStore. Each stored range overlapping a requested span is classified
 * by its tag string, and tags with no matching type are skipped. The static constructor creates
 * the classification types once and registers highlighting styles for the prompt, output,
 * exception and banner types.
 */
using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using System.Windows.Media;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;

namespace WPFComponents.PythonShell.Tagging
{
    /// <summary>
    /// Reads its ranges from the document's store, not by scanning the text, because output is
    /// written into the document by Python's stdout.
    /// </summary>
    class ShellTagger : TaggerBase<IClassificationTag>
    {
        private static readonly ClassificationType _readOnlyCt;
        private static readonly ClassificationType _shellPromptCt;
        private static readonly ClassificationType _exceptionCt;
        private static readonly ClassificationType _outputCt;
        private static readonly ClassificationType _bannerCt;
        private readonly TaggedRangeStore _taggedRangeStore;

        /// <summary>
        /// Initializes the <see cref="ShellTagger"/> class.
        /// </summary>
        static ShellTagger()
        {
            _readOnlyCt = new ClassificationType("ReadOnly");
            _shellPromptCt = new ClassificationType("ShellPrompt");
            _exceptionCt = new ClassificationType("Exception");
            _outputCt = new ClassificationType("Output");
            _bannerCt = new ClassificationType("Banner");

            // Only four types get a style; "ReadOnly" is created and returned by GetClassification
            // but has no style registered here.
            AmbientHighlightingStyleRegistry.Instance.Register(_shellPromptCt, new HighlightingStyle(Brushes.Purple));
            AmbientHighlightingStyleRegistry.Instance.Register(_outputCt, new HighlightingStyle(Brushes.Blue));
            AmbientHighlightingStyleRegistry.Instance.Register(_exceptionCt, new HighlightingStyle(Brushes.Red, Brushes.White));
            AmbientHighlightingStyleRegistry.Instance.Register(_bannerCt, new HighlightingStyle(Brushes.White, Brushes.DarkGreen));
        }

        public ShellTagger(ICodeDocument document) : base("ShellTagger", null, document)
        {
            // The cast means this tagger works only on a PythonShellDocument; any other document
            // throws InvalidCastException.
            _taggedRangeStore = ((PythonShellDocument) document).TaggedRangeStore;
        }

        public override IEnumerable<TagSnapshotRange<IClassificationTag>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
        {
            foreach (TextSnapshotRange snapshotRange in snapshotRanges)
            {
                // Empty requested ranges are skipped and give no tags.
                if (!snapshotRange.IsZeroLength)
                {
                    foreach (TaggedRangeStore.TaggedTextRange range in _taggedRangeStore.GetTaggedRanges(snapshotRange.TextRange))
                    {
                        IClassificationType classification = GetClassification(range.Tag);
                        if (classification != null)
                        {
                            // The tag covers the whole stored range, even where it extends past
                            // the requested span.
                            yield return new TagSnapshotRange<IClassificationTag>(new TextSnapshotRange(snapshotRange.Snapshot, range.Range), new ClassificationTag(classification));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tag strings match the ones the writer uses, for example "Output", "Exception", "Banner"
        /// and ShellRunner.PromptTag; other tags such as "Command" return null and are not colored.
        /// </summary>
        private IClassificationType GetClassification(string tag)
        {
            switch (tag)
            {
                case "ReadOnly":
                    return _readOnlyCt;
                case "Output":
                    return _outputCt;
                case "Exception":
                    return _exceptionCt;
                case "ShellPrompt":
                    return _shellPromptCt;
                case "Banner":
                    return _bannerCt;
                default:
                    return null;
            }
        }
    }
}
