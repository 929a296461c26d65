/*
 * Group entry whose entity name is "Node-" plus its Tag, or just "Node-" when Tag is null.
 */
namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class DataFilesGroupInfo : SetGroupInfo
    {
        public string Tag { get; set; }

        public override string GetEntityName()
        {
            return $"Node-{Tag ?? string.Empty}";
        }
    }
}
