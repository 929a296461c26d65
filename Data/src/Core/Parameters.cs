using System.Collections.Generic;
using Services.Trace;

namespace Data.Core
{
	/// <summary>
	/// A general dictionary class that maps strings to objects that is useful
	/// for creating the arguments to configure nodes,
	/// related to reports and other parameterized operations.
	/// 
	/// Stored values are converted to the requested type when they are
	/// retrieved.
	/// </summary>
	public class Parameters : Dictionary<string, object>
	{
		/// <summary>
		/// Gets the value whose key is equivalent to the passed-in string.
		/// </summary>
		/// <param name="key">The key for which we want to fetched the associated
		/// value</param>
		/// <param name="result">This parameter receives the value, if any exists
		/// which can be converted to the generic type T</param>
		/// <returns>True if there is a value associated with the given key, and
		/// it was successfully converted to the type T</returns>
		public bool TryGetValue<T>(string key, out T result)
		{
			object storedValue;
			// A missing key returns false. A stored null returns true with default(T), so callers
			// cannot tell it apart from a stored default.
			bool foundKey = base.TryGetValue(key, out storedValue);

			// The logic below supports scenarios where, for instance, we have a
			// dictionary that contains an integer value but we want to fetch it
			// as a Byte structure in order to pass it to a configuration method
			// that requires one.  The implicit conversion that happens when the
			// value is passed over the method boundary isn't experimentally
			// possible, so we must convert the data explicitly in this case.
			if (!foundKey)
			{
				result = default(T);
				return false;
			}
			else if (storedValue == null)
			{
				// Handle null cases
				result = default(T);
				return true;
			}
			else
			{
				System.Type t = typeof(T);
				System.Type storedType = storedValue.GetType();
				// A value already of type T, including a subclass or implementation of it, skips
				// conversion; any other type goes through Convert.ChangeType.
				if (!t.IsInstanceOfType(storedValue))
				{
					// Convert the value; on a failed cast trace a warning
					// and return false.
					try
					{
                        // For example, a stored int 5 read as byte gives 5. A FormatException
                        // ("abc" as int) or an OverflowException (300 as byte) is handled
                        // like a failed cast.
                        result = (T)System.Convert.ChangeType(storedValue, t);
                        return true;
					}
					catch (System.Exception ex) when (ex is System.InvalidCastException || ex is System.FormatException || ex is System.OverflowException)
					{
						TraceService.Trace(TraceLevel.Warning,
							"Error casting parameter '{0}' to type '{1}', because stored value is a '{2}'", key, t.Name, storedType.Name);
						TraceService.Trace(TraceLevel.Warning,
							"Stored value = '{0}'", storedValue);
						result = default(T);
						return false;
					}
				}
				else
				{
					result = (T)storedValue;
					return true;
				}
			}
		}

		/// <summary>
		/// First tries to find the value corresponding to the passed-in string
		/// key, and if found, tries to cast it to the return type desired by
		/// the caller.  If successful, returns the value, otherwise returns
		/// the supplied defaultValue.
		/// </summary>
		/// <param name="key">The key whose value we seek to lookup</param>
		/// <param name="defaultValue">The value to return if the lookup fails</param>
		/// <returns>Either the value contained within this collection for the
		/// given key, or the defaultValue supplied by the caller if it does not</returns>
		public T GetValue<T>(string key, T defaultValue)
		{
			object internalValue;
			// Reading as object returns the stored value for the checks below.
			bool found = this.TryGetValue<object>(key, out internalValue);

			// The logic below supports scenarios where, for instance, we have a
			// dictionary that contains an integer value but we want to fetch it
			// as a Byte structure in order to pass it to a configuration method
			// that requires one.  The implicit conversion that happens when the
			// value is passed over the method boundary isn't experimentally
			// possible, so we must convert the data explicitly in this case.
			if (!found)
			{
				// A missing key gives defaultValue, but a stored null gives default(T) instead,
				// e.g. 0 for int even if defaultValue is 7.
				return defaultValue;
			}
			else if (internalValue == null)
			{
				// A null value is stored, return the type's default.
				return default(T);
			}
			else
			{
				System.Type t = typeof(T);
				System.Type internalType = internalValue.GetType();
				if (!t.IsInstanceOfType(internalValue))
				{
					// Convert the value
					try
					{
						return (T)System.Convert.ChangeType(internalValue, t);
					}
					catch (System.Exception ex) when (ex is System.InvalidCastException || ex is System.FormatException || ex is System.OverflowException)
					{
						TraceService.Trace(TraceLevel.Warning,
							"Error casting parameter '{0}' to type '{1}', because stored value is a '{2}'", key, t.Name, internalType.Name);
						TraceService.Trace(TraceLevel.Warning,
							"Stored value = '{0}', returning default value = '{1}'", internalValue, defaultValue);
						// A failed cast is traced and falls back to defaultValue rather than
						// returning false.
						return defaultValue;
					}
				}

				// Values match, simply return it.
				else
				{
					return (T)internalValue;
				}
			}
		}
	} // Parameters
}
