using System.Collections.Generic;

namespace WPFComponents.WPFGrid
{
    /// <summary>
    /// Describes one grid column: its name, the resource key of its title, the binding path and the
    /// cell template resource key, with the user's width and visibility choices. Layouts are saved
    /// and compared column by column, so Equals compares every setting.
    /// </summary>
    public class ColumnDescriptor
    {
        /// <summary>
        /// A column whose title key is its name.
        /// </summary>
        public ColumnDescriptor(string name, string bindingPath, string template, bool canSort, double? width = null)
            : this(name, name, bindingPath, template, canSort, width)
        {
        }

        public ColumnDescriptor(string name, string title, string bindingPath, string template, bool canSort = true, double? width = null, bool isVisible = true)
        {
            Name = name;
            Title = title;
            BindingPath = bindingPath;
            Template = template;
            CanSort = canSort;
            Width = width;
            IsVisible = isVisible;
            IsEnabled = true;
            CanHide = true;
        }

        public string Name { get; set; }

        /// <summary>
        /// Resource key of the header text; the raw value is shown when no resource has that key.
        /// </summary>
        public string Title { get; set; }

        public string BindingPath { get; set; }

        /// <summary>
        /// Resource key of the cell template; empty means a plain text cell bound to BindingPath.
        /// </summary>
        public string Template { get; set; }

        public string HeaderTemplate { get; set; }

        /// <summary>
        /// "type,assembly" of a ModelColumnRule run on the column's table; empty for none.
        /// </summary>
        public string ColumnRule { get; set; }

        public bool CanSort { get; set; }

        public bool CanHide { get; set; }

        public bool IsVisible { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsSystem { get; set; }

        /// <summary>
        /// The column shows a model field, so the advanced search offers a field search on it.
        /// </summary>
        public bool IsField { get; set; }

        public bool IsFilterable { get; set; }

        public double? Width { get; set; }

        public double? MinWidth { get; set; }

        public double? MaxWidth { get; set; }

        /// <summary>
        /// Set by the grid when the user resized, moved or hid the column, so the layout is saved.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// The leading columns of every model grid: the report check box, the bookmark star and the
        /// row number.
        /// </summary>
        public static List<ColumnDescriptor> GetModelDefaultColumns()
        {
            return new List<ColumnDescriptor>
            {
                new ColumnDescriptor("GlobalExclude", string.Empty, string.Empty, "ExcludeColumn.Template", false, 40)
                {
                    HeaderTemplate = "ExcludeHeader.Template", CanHide = false, IsSystem = true
                },
                new ColumnDescriptor("ColumnDescriptorEntityBookmarkColumnName", "ColumnDescriptorEntityBookmarkColumnName", "IsBookmarked", "EntityBookmarkColumn.Template", false, 40)
                {
                    IsSystem = true
                },
                new ColumnDescriptor("ColumnDescriptorIndexColumnName", "ColumnDescriptorIndexColumnName", "Index", string.Empty, width: 60)
                {
                    IsSystem = true
                }
            };
        }

        /// <summary>
        /// The leading columns of every file grid; the same as those of model grids.
        /// </summary>
        public static IEnumerable<ColumnDescriptor> GetDataFilesDefaultColumns()
        {
            return GetModelDefaultColumns();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ColumnDescriptor;
            return other != null
                   && Name == other.Name && Title == other.Title && BindingPath == other.BindingPath
                   && Template == other.Template && HeaderTemplate == other.HeaderTemplate
                   && ColumnRule == other.ColumnRule && CanSort == other.CanSort && CanHide == other.CanHide
                   && IsVisible == other.IsVisible && IsEnabled == other.IsEnabled && IsSystem == other.IsSystem
                   && IsField == other.IsField && IsFilterable == other.IsFilterable
                   && Width == other.Width && MinWidth == other.MinWidth && MaxWidth == other.MaxWidth;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
