using System;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    /// <summary>
    /// A cell of a decoded table: the raw value read from the database, shown through the decoding
    /// functions of its column, applied in their order.
    /// </summary>
    public class CellItemViewModel : ItemViewModel<ICellDataSource>
    {
        public CellItemViewModel(ColumnItemViewModel column)
        {
            Column = column;
        }

        public ColumnItemViewModel Column { get; private set; }

        /// <summary>
        /// The decoded value; the raw value when a function cannot decode it.
        /// </summary>
        public string Value
        {
            get
            {
                if (Model == null)
                    return null;

                string value = Model.Value;
                try
                {
                    foreach (var function in Model.Column.DecodingFunctions)
                    {
                        value = function.Evaluate(value);
                    }
                }
                catch (Exception)
                {
                    return Model.Value;
                }
                return value;
            }
        }

        /// <summary>
        /// Makes the views read Value again, after the column's functions changed.
        /// </summary>
        public void Invalidate()
        {
            RaisePropertyChanged("Value");
        }

        public override void Accept(IItemViewModelVisitor visitor, bool isRecursive)
        {
            visitor.Visit(this);
        }
    }
}
