using Data.Store;

namespace ReportBase
{
    /// <summary>
    /// A manual evidence file (a photo of a screen, a recording) as a report lists it: the file
    /// and what the examiner noted about it.
    /// </summary>
    public class ManualEvidenceExportedNode : ExportedNode
    {
        public ManualEvidenceExportedNode(ManualEvidence manualEvidence)
            : base(manualEvidence.Node)
        {
            ManualEvidence = manualEvidence;
        }

        public ManualEvidence ManualEvidence { get; private set; }
    }
}
