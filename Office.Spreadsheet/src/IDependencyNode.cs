using System.Collections.Generic;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A node of the calculation graph: a cell, a range or a defined name. Dependents are the
	/// nodes whose value is computed from this one.
	/// </summary>
	internal interface IDependencyNode
	{
		IEnumerable<IDependencyNode> Dependents();

		void AddDependent(IDependencyNode node);

		void RemoveDependent(IDependencyNode node);

		/// <summary>
		/// Brings the node up to date and tells whether its dependents need to follow.
		/// </summary>
		bool ProcessChange();

		void ChainRecalc();
	}
}
