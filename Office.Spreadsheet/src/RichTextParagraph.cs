/*
 * A rich text paragraph holds either plain text read from a t element or an ordered list of runs.
 * The runs collection is observed, so each run's Paragraph pointer is set as runs are added,
 * replaced or removed. Setting Cell calls OnAttach on the runs present at that moment. Text joins
 * the plain text and the run texts. Reading accepts a t element or a sequence of r elements.
 * Writing emits one t element when there are no runs, and otherwise one element per run.
 */
using System;
using Office.Core.Serialization;
using System.Collections.ObjectModel;
using System.Text;
using System.Collections.Specialized;
using Office.Spreadsheet.Chart;

namespace Office.Spreadsheet
{
    /// <summary>
    /// A paragraph in <see cref="RichTextString"/>.
    /// </summary>
    public class RichTextParagraph : IOfficeXmlSerializableAs
    {
        Cell cell;
        /// <summary>
        /// Plain text read from a t element. It is kept apart from the runs and comes first in
        /// Text.
        /// </summary>
        string text;
        readonly ObservableCollection<RichTextRun> runs = new ObservableCollection<RichTextRun>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextParagraph"/> class.
        /// </summary>
        public RichTextParagraph()
        {
            // The handler is subscribed before any run is added, so even the run passed to the
            // constructor gets its Paragraph set.
            runs.CollectionChanged += runs_CollectionChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextParagraph"/> class.
        /// </summary>
        /// <param name="run">The run.</param>
        public RichTextParagraph(RichTextRun run) : this()
        {
            // Adding through the observed collection takes the Add branch, which points the run
            // back at this paragraph.
            Runs.Add(run);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextParagraph"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public RichTextParagraph(string text) : this(new RichTextRun(text))
        {
            
        }

        public Cell Cell
        {
            get { return cell; }
            set
            {
                cell = value;

                // A null cell returns before any run is told. OnAttach reaches only the runs in
                // the list now, so runs added later are not attached by this setter.
                if (cell == null)
                    return;

                foreach (var run in Runs)
                    run.OnAttach(value);
            }
        }

        void runs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Reset carries no old items, so this loop only points the runs still in the
                // collection at this paragraph.
                case NotifyCollectionChangedAction.Reset:
                    foreach (var run in Runs)
                        run.Paragraph = this;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    
                    foreach (RichTextRun run in e.OldItems)
                        run.Paragraph = null;
                    break;
                case NotifyCollectionChangedAction.Add:

            
                    foreach (RichTextRun run in e.NewItems)
                        run.Paragraph = this;
                    break;
                case NotifyCollectionChangedAction.Replace:

            
                    // New items are pointed at this paragraph first, then the replaced items are
                    // cleared.
                    foreach (RichTextRun run in e.NewItems)
                        run.Paragraph = this;
                    foreach (RichTextRun run in e.OldItems)
                        run.Paragraph = null;
                    break;

                // A move keeps the same owner, so nothing needs updating.
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    // All five defined actions are handled above, so only an undefined action
                    // value reaches this line.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="RichTextRun"/> objects that compose this rich text string paragrqph.
        /// </summary>
        public ObservableCollection<RichTextRun> Runs
        {
            get { return runs; }
        }

        internal string Text
        {
            get
            {
                // Plain text comes first, then each run's text in order. For example, null text
                // with runs "ab" and "c" gives "abc".
                var sb = new StringBuilder();
                if (text != null)
                    sb.Append(text);

                foreach (var run in Runs)
                    sb.Append(run.Text);
                return sb.ToString();
            }
        }

        #region IOfficeXmlSerializableAs Members

        /// <summary>
        /// Reads the XML as.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="c">The c.</param>
        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext c)
        {
            // The content is either one t element or a sequence of r elements, never both. Any rPh
            // elements, and then phoneticPr, are passed to EatForNow rather than kept.
            using (var context = c.Read(name))
            {
                // si != (t|r|rPh|phoneticPr)
                if (context.ReaderLocalName == "t")
                    text = context.ReadElementString("t");
                else
                    while (context.ReaderLocalName == "r")
                        Runs.Add(context.ReadElement<RichTextRun>());
                while (context.ReaderLocalName == "rPh")
                    context.EatForNow("rPh");
                context.EatForNow("phoneticPr");
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (var c = context.Write(name))
            {
                // A paragraph read from a plain t element keeps it.
                if (Runs.Count == 0)
                    using (var t = c.Write("t"))
                        t.WritePreservedString(Text);
                // When runs exist, only their elements are written and no t element is added.
                foreach (var run in Runs)
                    c.WriteElement(run);
            }
        }

        #endregion
    }
}
