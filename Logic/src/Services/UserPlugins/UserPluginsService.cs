using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.LegacyPlugins;

namespace Logic.Services.UserPlugins
{
	/// <summary>
	/// Lookups block until Initialize has been called.
	/// </summary>
	public static class UserPluginsService
	{
		private static readonly WaitHandle _loadDontEvent = new ManualResetEvent(false);
		public static event Action PluginsModified;

		public static void Initialize()
		{
			((ManualResetEvent)_loadDontEvent).Set();
		}

		/// <summary>
		///  Returns the loaded plugins implementing a specfic interface
		/// </summary>
		/// <typeparam name="T">the type of the interface or a base type</typeparam>
		/// <returns></returns>
		public static IEnumerable<Type> GetLoadedPluginsTypesImplementing<T>()
		{
            // The body runs lazily, so the wait happens on first enumeration, not on the call.
            var baseType = typeof(T);
			//wait for load to end
			_loadDontEvent.WaitOne();
            // Only the assembly defining UserPluginAttribute is scanned. Matching types need not
            // carry the attribute.
            var types = Assembly.GetAssembly(
                typeof(UserPluginAttribute))
                .GetTypes().Where(c => baseType.IsAssignableFrom(c) && !c.IsAbstract && !c.IsInterface);

			foreach (var type in types)
			{
				yield return type;
			}
		}
	}
}
