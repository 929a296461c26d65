using System.Linq;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Graph node of a defined name. Formulas that use the name depend on it; it depends on the
	/// cells of the range the name stands for, so editing them or redefining the name recalculates
	/// those formulas.
	/// </summary>
	internal sealed class NameNode : RangeNodeBase
	{
		private readonly string _name;
		private NameManager _manager;
		private Range _range;

		public NameNode(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Listens to the cells of the range the name currently refers to. A name that is not
		/// defined, or whose formula is not a range, listens to nothing.
		/// </summary>
		internal void UpdateRange(NameManager manager)
		{
			_manager = manager;
			if (_range != null)
			{
				foreach (Cell cell in _range.GetNonEmptyCells())
					((IDependencyNode)cell).RemoveDependent(this);
			}
			_range = null;
			DefinedName name = manager.Workbook.DefinedNames.FirstOrDefault(n => n.Name == _name);
			if (name == null || string.IsNullOrEmpty(name.Formula))
				return;
			try
			{
				_range = manager.Workbook.GetRange(name.Formula);
			}
			catch (System.NotImplementedException)
			{
				_range = null;
			}
			if (_range == null)
				return;
			foreach (Cell cell in _range.GetNonEmptyCells())
				cell.AddDependent(this);
		}

		/// <summary>
		/// The name was added or removed: the node follows the new definition and the formulas
		/// that use it are calculated again.
		/// </summary>
		internal void Touch()
		{
			if (_manager != null)
				UpdateRange(_manager);
			new CalculationChain(new IDependencyNode[] { this }).Calculate();
		}

		public override string ToString()
		{
			return _name;
		}
	}
}
