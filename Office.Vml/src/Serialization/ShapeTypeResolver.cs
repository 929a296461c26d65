using System;
using System.Collections.Generic;

namespace Office.Vml.Serialization
{
    /// <summary>
    /// Hands shape types to the shapes that refer to them by id while a VML drawing is read. A
    /// shape may come before or after its shape type: an action for a known id runs at once,
    /// otherwise when the shape type with that id is added.
    /// </summary>
    public class ShapeTypeResolver
    {
        readonly Dictionary<string, ShapeType> _shapeTypes = new Dictionary<string, ShapeType>();
        readonly Dictionary<string, List<Action<ShapeType>>> _pending = new Dictionary<string, List<Action<ShapeType>>>();

        public void AddAction(string id, Action<ShapeType> action)
        {
            ShapeType shapeType;
            if (_shapeTypes.TryGetValue(id, out shapeType))
            {
                action(shapeType);
                return;
            }
            List<Action<ShapeType>> actions;
            if (!_pending.TryGetValue(id, out actions))
            {
                actions = new List<Action<ShapeType>>();
                _pending.Add(id, actions);
            }
            actions.Add(action);
        }

        /// <summary>
        /// A shape type without an id cannot be referred to and is not kept; a later one with the
        /// same id replaces the earlier one.
        /// </summary>
        public void Add(ShapeType shapeType)
        {
            if (shapeType.Id == null)
                return;
            _shapeTypes[shapeType.Id] = shapeType;
            List<Action<ShapeType>> actions;
            if (_pending.TryGetValue(shapeType.Id, out actions))
            {
                _pending.Remove(shapeType.Id);
                foreach (var action in actions)
                    action(shapeType);
            }
        }
    }
}
