/*
 * Presents a manual evidence entry from the data store. The title and short title come from NodeVM
 * for the entry's node, and the plural label is derived from the evidence type. The subtitle is
 * the plural name of the model type the entry refers to.
 */
using ViewModels;
using Data.Store;
using System.Drawing;

namespace Data.ViewModels
{
    [ViewModel(typeof(ManualEvidence))]
    public class ManualEvidenceVM : AbstractViewModel<ManualEvidence>
    {
        public ManualEvidenceVM(ManualEvidence content)
            : base(content)
        {
        }

        public override Bitmap Icon { get { return global::ViewModels.Resources.Icons.file_16; } }
        public override Bitmap ClassIcon { get { return global::ViewModels.Resources.Icons.filesystem_32; } }

        public override string PluralName
        {
            // With no content the English literal "Manual Evidence" is used instead of a
            // type-specific string.
            get { return (Content == null) ? "Manual Evidence" : ManualEvidence.GetManualEvidenceTypeString(Content.EvidenceType); }
        }

        public override string Title
        {
            get { return NodeVM.GetTitle(this.Content.Node, -1); }
        }
        public override string ShortTitle
        {
            get { return NodeVM.GetTitle(this.Content.Node, 30); }
        }
        public override string Subtitle
        {
            get
            {
                return (Content == null || Content.ModelType == null) ? string.Empty : ViewModelService.GetPluralName(Content.ModelType); 
            }
        }
    }
}
