using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WPFComponents.WPFGrid
{
    /// <summary>
    /// A grid column that shows the value at its binding through its cell template: the cell's
    /// content is the bound value, not the whole row. Without a template the value is shown as
    /// text.
    /// </summary>
    public class DataGridTemplateBoundColumn : DataGridTemplateColumn
    {
        public BindingBase Binding { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var presenter = new ContentPresenter { ContentTemplate = CellTemplate };
            if (Binding != null)
            {
                presenter.SetBinding(ContentPresenter.ContentProperty, Binding);
            }
            else
            {
                presenter.Content = dataItem;
            }
            return presenter;
        }
    }
}
