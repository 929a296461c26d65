using System;

namespace WPFComponents.Core
{
    /// <summary>
    /// Registers a data displayer controller: the view it is shown in, its priority among the
    /// displayers of one document, and the display types (data content names) it shows. A class
    /// may carry several, each registering it once more.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class DataDisplayerAttribute : Attribute
    {
        public DataDisplayerAttribute(Type viewType, double priority, params string[] displayTypes)
        {
            ViewType = viewType;
            Priority = priority;
            DisplayTypes = displayTypes ?? new string[0];
        }

        /// <summary>
        /// The IViewContent type created for the displayer.
        /// </summary>
        public Type ViewType { get; private set; }

        public double Priority { get; private set; }

        public string[] DisplayTypes { get; private set; }
    }
}
