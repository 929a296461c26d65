using Data.Fields;
using System.Collections.Generic;

namespace Reports.NewDocumentReport.Elements
{
    public interface IElement
    {
        /// <summary>
        /// The generic IElement&lt;T&gt; hides this untyped Content, so code holding only IElement
        /// gets the object form.
        /// </summary>
        object Content { get; }
        string Id { get; set; }
        int PageIndex { get; set; }
        /// <summary>
        /// This is a value that is calulated during the report creation, do not change it unless 
        /// you really know what you are doing.
        /// </summary>
        int Tabbing { get; set; }
        HashSet<IField> RelatedFields { get; }
        /// <summary>
        /// This method exists beside RelatedFields, so the two are not assumed to return the same
        /// set.
        /// </summary>
        IEnumerable<IField> GetAllRelatedFields();
    }

    /// <summary>
    /// Because T is covariant, an element of a derived content type can be used as an element of
    /// its base type.
    /// </summary>
    public interface IElement<out T> : IElement
    {
        T Content { get; }
    }
}
