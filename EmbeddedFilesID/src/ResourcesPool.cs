/*
 * Pools reusable items in a bounded BlockingCollection. GetOrAddResource hands back a returned
 * item when one is waiting, creates a new one while the generated count is under capacity, and
 * otherwise blocks until a caller returns one through Done.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace EmbeddedFilesID
{
    internal class ResourcesPool<T>
    {
        private readonly BlockingCollection<T> _resources;
        private int _resourcesInPool;
        private readonly Func<T> _resourceGenerator;

        public ResourcesPool(int maxPoolSize, Func<T> resourceGenerator)
        {
            if (resourceGenerator == null)
            {
                throw new ArgumentNullException(nameof(resourceGenerator));
            }
            _resources = new BlockingCollection<T>(maxPoolSize);
            _resourceGenerator = resourceGenerator;
        }

        public T GetOrAddResource()
        {
            T resource;
            if (_resources.TryTake(out resource))
            {
                return resource;
            }
            // The increment reserves a generation slot before creating anything. If it overshoots
            // capacity, the reservation is undone and the caller waits on Take instead.
            if (Interlocked.Increment(ref _resourcesInPool) > _resources.BoundedCapacity)
            {
                Interlocked.Decrement(ref _resourcesInPool);
                return _resources.Take();
            }
            // This counter stays raised only for generated items, so at most BoundedCapacity items are ever
            // generated.
            return _resourceGenerator.Invoke();

        }

        public void Done(T resource)
        {
            _resources.Add(resource);
        }
    }
}
