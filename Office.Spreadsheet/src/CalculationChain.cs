using System.Collections.Generic;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Recalculates the nodes reachable from a set of changed nodes, each after all of its
	/// precedents in that set. A node whose value did not change stops the change there. Nodes
	/// that lie on a cycle, and the nodes computed from them, never get their turn and are set to
	/// #REF!.
	/// </summary>
	internal class CalculationChain
	{
		private readonly List<IDependencyNode> _roots = new List<IDependencyNode>();

		public CalculationChain(Cell cell)
		{
			_roots.Add(cell);
		}

		public CalculationChain(IEnumerable<IDependencyNode> nodes)
		{
			_roots.AddRange(nodes);
		}

		public void Calculate()
		{
			// Every node reachable from the roots, and how many of its precedents are in the set.
			Dictionary<IDependencyNode, int> pending = new Dictionary<IDependencyNode, int>();
			Stack<IDependencyNode> toVisit = new Stack<IDependencyNode>(_roots);
			while (toVisit.Count > 0)
			{
				IDependencyNode node = toVisit.Pop();
				if (pending.ContainsKey(node))
					continue;
				pending.Add(node, 0);
				foreach (IDependencyNode dependent in node.Dependents())
					toVisit.Push(dependent);
			}
			// The counts are changed while the keys are walked, so the keys are copied first.
			foreach (IDependencyNode node in new List<IDependencyNode>(pending.Keys))
				foreach (IDependencyNode dependent in node.Dependents())
					pending[dependent] = pending[dependent] + 1;

			HashSet<IDependencyNode> changed = new HashSet<IDependencyNode>(_roots);
			Queue<IDependencyNode> ready = new Queue<IDependencyNode>();
			foreach (KeyValuePair<IDependencyNode, int> entry in pending)
				if (entry.Value == 0)
					ready.Enqueue(entry.Key);
			HashSet<IDependencyNode> done = new HashSet<IDependencyNode>();
			while (ready.Count > 0)
			{
				IDependencyNode node = ready.Dequeue();
				done.Add(node);
				// A root changed already (its value was set), so its dependents follow in any case.
				bool propagate = false;
				if (changed.Contains(node))
					propagate = node.ProcessChange() || _roots.Contains(node);
				foreach (IDependencyNode dependent in node.Dependents())
				{
					if (propagate)
						changed.Add(dependent);
					pending[dependent] = pending[dependent] - 1;
					if (pending[dependent] == 0)
						ready.Enqueue(dependent);
				}
			}
			// What is left waits on itself.
			foreach (IDependencyNode node in pending.Keys)
			{
				Cell cell = node as Cell;
				if (!done.Contains(node) && cell != null)
					cell.SetValue(Errors.RefError);
			}
		}
	}
}
