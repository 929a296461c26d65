namespace WPFComponents.Utils.MVVM
{
    /// <summary>
    /// Applies to classes only, one per class, and is not inherited by subclasses, so each
    /// view-model type must declare its own template key.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class ViewModelTemplateAttribute : System.Attribute
    {
        /// <summary>
        /// The current type's TemplateKey to load it's relevant ControlTemplate.
        /// (Key of ControlTemplate in ResourceDictionary, The target type must be ContentControl.OR.inherits from ContentControl)
        /// </summary>
        public string TemplateKey { get; private set; }
        public ViewModelTemplateAttribute(string templateKey)
        {
            TemplateKey = templateKey;
        }
    }
}
