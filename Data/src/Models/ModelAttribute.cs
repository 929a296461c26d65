using System;

namespace Data.Models
{
    /// <summary>
    /// Marks a model type and specifies whether it is supposed to be an inner model or an outer one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ModelAttribute : Attribute
    {
        /// <summary>
        /// The default is an outer model. Inherited is false, so every model class must carry its
        /// own attribute rather than getting it from a base.
        /// </summary>
        public ModelAttribute(bool isInnerModel = false, bool hasHitFields = true)
        {
            IsInnerModel = isInnerModel;
            HasHitFields = hasHitFields;
        }

        /// <summary>
        /// Whether the model has fields that searches can hit; models that only point at other
        /// data (a map, a card, a usage record) say no.
        /// </summary>
        public bool HasHitFields { get; private set; }

        /// <summary>
        /// Determines whether a model is an inner model.
        /// We keep the outer models referenced in the <see cref="ModelController"/>,
        /// while the inner models are not, and are only reachable via other models.
        /// </summary>
        public bool IsInnerModel { get; private set; }
    }
}
