/*
 * Marks a worksheet class with the model type it renders, plus an optional tag name and a carved
 * flag. The shorter constructors chain down to the three-argument one, defaulting the tag to null
 * and the carved flag to false.
 */
namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// Allowed once per class and not inherited, so each sheet class must carry its own attribute.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal class ModelTableAttribute : System.Attribute
    {
        public System.Type ModelType { get; private set; }

        public string TagName { get; private set; }

        public bool IsCarved { get; private set; }
        
        public ModelTableAttribute(System.Type modelType) : this(modelType, null)
        {
        }

        public ModelTableAttribute(System.Type modelType, string tag) : this(modelType, tag, false)
        {
        }

        public ModelTableAttribute(System.Type modelType, string tag, bool isCarved)
        {
            ModelType = modelType;
            TagName = tag;
            IsCarved = isCarved;
        }
    }
}
