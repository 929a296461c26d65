/*
 * Keeps one shared, lazily created store of icons keyed by Id, which report elements can register
 * in, look up and enumerate. Clear disposes every stored icon and drops the store, so the next
 * Instance access starts empty.
 */
using System.Collections.Generic;

namespace Reports.NewDocumentReport.Elements
{
    public class IconRepo
    {
        private static IconRepo _instance;

        /// <summary>
        /// Creates the store on first access, and again after Clear has reset it.
        /// </summary>
        public static IconRepo Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IconRepo();
                }
                return _instance;
            }
        }

        /// <summary>
        /// An icon whose Id is already stored is ignored and not disposed here, so the first icon
        /// registered under an Id wins.
        /// </summary>
        public void Add(Icon icon)
        {
            if (!_instance.Has(icon.Id))
            {
                _instance._icons[icon.Id] = icon;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no icon has this Id.
        /// </summary>
        public Icon Get(string id)
        {
            Icon icon;
            if (_instance._icons.TryGetValue(id, out icon))
            {
                return icon;
            }
            return null;
        }

        public bool Has(string iconId)
        {
            return _instance._icons.ContainsKey(iconId);
        }

        public IEnumerable<Icon> Icons { get { return _instance._icons.Values; } }

        /// <summary>
        /// Does nothing if the store was never created; otherwise each stored icon is disposed
        /// before the instance is set to null.
        /// </summary>
        public static void Clear()
        {
            if (_instance == null)
            {
                return;
            }
            if (_instance._icons.Count > 0)
            {
                foreach (var icon in _instance._icons)
                {
                    icon.Value.Dispose();
                }
                _instance._icons = null;
            }
            _instance = null;
        }

        private Dictionary<string, Icon> _icons = new Dictionary<string, Icon>();

    }
}
