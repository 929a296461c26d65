using System;
using Common.Resources;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// A kind of event a file was attached to: the owning model type and, for instant messages, the
    /// source application. Two kinds are equal when type and application match; Count is only
    /// shown.
    /// </summary>
    public class RelatedEventType : IEquatable<RelatedEventType>
    {
        public RelatedEventType(Type modelType, int count, string sourceApplication)
        {
            ModelType = modelType;
            Count = count;
            SourceApplication = sourceApplication;
        }

        public Type ModelType { get; private set; }

        public int Count { get; private set; }

        public string SourceApplication { get; private set; }

        /// <summary>
        /// The application name when there is one, else the model's "Model_&lt;type&gt;" text.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(SourceApplication))
                    return SourceApplication;

                return ResourceService.GetString("Model_" + ModelType.Name);
            }
        }

        public bool Equals(RelatedEventType other)
        {
            return other != null && other.ModelType == ModelType && other.SourceApplication == SourceApplication;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RelatedEventType);
        }

        public override int GetHashCode()
        {
            return (ModelType == null ? 0 : ModelType.GetHashCode()) ^ (SourceApplication == null ? 0 : SourceApplication.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, Count);
        }
    }
}
