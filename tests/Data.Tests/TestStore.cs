using System;
using Microsoft.Practices.Prism.Events;
using Zalvetor.Common.Services.Infrastructure;

namespace Data.Tests
{
    /// <summary>
    /// A project with an empty store; the store publishes through the program's event aggregator,
    /// so one is registered first.
    /// </summary>
    internal static class TestStore
    {
        public static ProjectState NewProject()
        {
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            return new ProjectState(Guid.NewGuid());
        }
    }
}
