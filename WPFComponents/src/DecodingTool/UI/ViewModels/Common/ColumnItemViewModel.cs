using System.Linq;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;
using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    /// <summary>
    /// A column of a decoded table. DataPath is the binding path of the column's cells in a row,
    /// and DecodingFunction the function last applied to the column.
    /// </summary>
    public class ColumnItemViewModel : ItemViewModel<IColumnDataSource>
    {
        private DecodingFunction _decodingFunction;

        public ColumnItemViewModel(IColumnDataSource model)
        {
            Model = model;
            _decodingFunction = model == null ? null : model.DecodingFunctions.LastOrDefault();
        }

        public string DataPath { get; set; }

        public DecodingFunction DecodingFunction
        {
            get { return _decodingFunction; }
            set
            {
                if (Equals(_decodingFunction, value))
                    return;
                _decodingFunction = value;
                HasChanged = true;
                RaisePropertyChanged("DecodingFunction");
            }
        }

        public override void Accept(IItemViewModelVisitor visitor, bool isRecursive)
        {
            visitor.Visit(this);
        }
    }
}
