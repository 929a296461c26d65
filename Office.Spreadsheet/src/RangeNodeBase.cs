using System.Collections.Generic;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A graph node that stands for several cells at once. It holds no value of its own, so a
	/// change that reaches it always goes on to its dependents.
	/// </summary>
	internal abstract class RangeNodeBase : IDependencyNode
	{
		private readonly HashListNoDuplicate<IDependencyNode> _dependents = new HashListNoDuplicate<IDependencyNode>();

		public IEnumerable<IDependencyNode> Dependents()
		{
			return _dependents;
		}

		public void AddDependent(IDependencyNode node)
		{
			_dependents.Add(node);
		}

		public void RemoveDependent(IDependencyNode node)
		{
			_dependents.Remove(node);
		}

		public bool ProcessChange()
		{
			return true;
		}

		public void ChainRecalc()
		{
		}
	}
}
