/*
 * Defers linking chart objects to their axes while a document is read. Callers queue actions keyed
 * by axis id, and axes register under their own id as they are read. Resolve then runs every
 * queued action once all axes are known, so an id may appear before the axis it names.
 */
using System.Collections.Generic;

namespace Office.Chart
{
    internal class AxisResolver
    {
        /// <summary>
        /// Add an axis object to the resolver.
        /// </summary>
        /// <param name="a">The axis to add.</param>
        public void AddAxis(Axis a)
        {
            // Dictionary.Add throws ArgumentException if an axis with the same id was already
            // added.
            _axesTable.Add(a.Id, a);
        }

        public void AddAction(uint id, ResolverAction action)
        {
            // An id of 0 means no axis: the action gets null at once and is never queued.
            if (id == 0)
            {
                action(null);
            }
            else
            {
                _actions.Add(
                    new KeyValuePair<uint,ResolverAction>(id, action)
                );
            }
        }

        public void AddAction(uint? id, ResolverAction action)
        {
            if (id == null)
            {
                action(null);
            }
            else
            {
                AddAction(id.Value, action);
            }
        }

        /// <summary>
        /// Call the actions.
        /// </summary>
        internal void Resolve()
        {
            foreach (KeyValuePair<uint, ResolverAction> action
                in _actions)
            {
                // Throws KeyNotFoundException if no axis with this id was ever added.
                action.Value(_axesTable[action.Key]);
            }
        }

        readonly List<KeyValuePair<uint, ResolverAction>> _actions
            = new List<KeyValuePair<uint, ResolverAction>>();
        readonly Dictionary<uint, Axis> _axesTable
            = new Dictionary<uint, Axis>();
    }
}
