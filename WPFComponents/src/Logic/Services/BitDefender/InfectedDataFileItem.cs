using BitDefenderWrapper;
using Data.Files;
using Logic.Services.Media;
using Plugins.Codecs;

namespace Logic.Services.BitDefender
{
    /// <summary>
    /// A file row of the malware scan results: the file with what the scan found in it.
    /// </summary>
    public class InfectedDataFileItem : DataFileItem
    {
        public InfectedDataFileItem(InfectedNode infectedNode, ICodec codec)
            : base(infectedNode.Node, codec)
        {
            InfectedNode = infectedNode;
        }

        public InfectedNode InfectedNode { get; private set; }

        public string MalwareTypeString
        {
            get { return MalwareTypeToStringConverter.MalwareTypeToString(InfectedNode.MalwareInformation.Type); }
        }
    }
}
