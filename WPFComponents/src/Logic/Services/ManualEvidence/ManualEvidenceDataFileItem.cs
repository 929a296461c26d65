using Logic.Services.Media;
using Plugins.Codecs;

namespace Logic.Services.ManualEvidence
{
    /// <summary>
    /// A file row of the evidence captured by hand: the captured file with its capture details.
    /// </summary>
    public class ManualEvidenceDataFileItem : DataFileItem
    {
        public ManualEvidenceDataFileItem(Data.Store.ManualEvidence manualEvidence, ICodec codec)
            : base(manualEvidence.Node, codec)
        {
            ManualEvidence = manualEvidence;
        }

        public Data.Store.ManualEvidence ManualEvidence { get; private set; }
    }
}
