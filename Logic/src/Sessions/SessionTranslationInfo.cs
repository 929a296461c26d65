using System;
using System.Collections.Generic;

using Services.Translation;

namespace Logic.Sessions
{
    /// <summary>
    /// Translations are an array of pairs, so their order is kept and nothing here stops a key from
    /// appearing twice.
    /// </summary>
    [Serializable]
    public class SessionTranslationInfo
    {
        /// <summary>Gets or sets the index.</summary>
        /// <value>The index.</value>
        public int Index { get; set; }

        /// <summary>Gets or sets the type.</summary>
        /// <value>The type.</value>
        public Type Type { get; set; }

        /// <summary>Gets or sets the type of the object.</summary>
        /// <value>The type of the object.</value>
        public Type ObjectType { get; set; }

        /// <summary>Gets or sets the translations.</summary>
        /// <value>The translations.</value>
        public KeyValuePair<string, TranslationData>[] Translations { get; set; }
    }
}
