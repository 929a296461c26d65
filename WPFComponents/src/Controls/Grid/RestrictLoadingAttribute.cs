using System;

namespace WPFComponents.Controls.Grid
{
    /// <summary>
    /// Marks a grid side-pane content that may not be created; a table view leaves such a pane
    /// empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RestrictLoadingAttribute : Attribute
    {
        public RestrictLoadingAttribute(bool isLoadingEnabled)
        {
            IsLoadingEnabled = isLoadingEnabled;
        }

        public bool IsLoadingEnabled { get; private set; }
    }
}
