using System.Collections.Generic;

namespace Services.Translation
{
    public interface ITranslatable : IIdentifiable
    {
        /// <summary>
        /// Notify the document monitor that this item is changed.
        /// </summary>
        void RaiseTranslationChanged();

        bool ShouldTranslate();

        /// <summary>
        /// Keys are translatable items, each mapped to a list of string key/value pairs for its
        /// fields.
        /// </summary>
        Dictionary<ITranslatable, List<KeyValuePair<string, string>>> GetFieldsToTranslate();
    }
}
