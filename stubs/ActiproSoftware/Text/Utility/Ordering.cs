// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System.Collections.Generic;

namespace ActiproSoftware.Text.Utility
{
    /// <summary>
    /// An object told apart from others of its kind by a key.
    /// </summary>
    public interface IKeyedObject
    {
        string Key { get; }
    }

    /// <summary>
    /// An object placed relative to others (margins, adornment layers) by orderings.
    /// </summary>
    public interface IOrderable
    {
        IEnumerable<Ordering> Orderings { get; }
    }

    public enum OrderPlacement
    {
        Before,
        After
    }

    /// <summary>
    /// Places an object before or after the object with the given key.
    /// </summary>
    public class Ordering
    {
        public Ordering(string key, OrderPlacement placement)
        {
            Key = key;
            Placement = placement;
        }

        public string Key { get; private set; }

        public OrderPlacement Placement { get; private set; }
    }
}
