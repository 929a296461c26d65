/*
 * Holds named content that is either a list supplied up front or a value produced on demand by a
 * loader delegate; the IDataContent view prefers the list and only calls the loader when no list
 * was given.
 */
using System;
using System.Collections;
using Infrastructure.Interfaces.Data;

namespace Logic.DataContent
{
    public class LazyLoadDataContent<T> : IDataContent
    {
        private T _wrapedItems;
        private readonly Func<T> _dataLoader;
        private bool _dataLoaded;

        public LazyLoadDataContent(string name, Func<T> dataLoader, IList data = null)
        {
            Name = name;
            Data = data;
            _dataLoader = dataLoader;
        }

        public string Name { get; private set; }

        public IList Data { get; private set; }

        public T InitializeData
        {
            get
            {
                // The loader runs at most once after it succeeds; if it throws, the flag stays
                // false and the next read calls it again, and with no loader the default of T is
                // returned.
                if (!_dataLoaded && _dataLoader != null)
                {
                    _wrapedItems = _dataLoader();
                    _dataLoaded = true;
                }

                return _wrapedItems;
            }
        }

        object IDataContent.Data
        {
            get
            {
                if (Data != null)
                    return Data;
                return InitializeData;
            }
        }
    }
}
