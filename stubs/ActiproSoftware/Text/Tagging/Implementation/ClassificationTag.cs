// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text.Tagging.Implementation
{
    public class ClassificationTag : IClassificationTag
    {
        public ClassificationTag(IClassificationType classificationType)
        {
            ClassificationType = classificationType;
        }

        public IClassificationType ClassificationType { get; private set; }
    }
}
