// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text.Implementation
{
    public class ClassificationType : IClassificationType
    {
        public ClassificationType(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
