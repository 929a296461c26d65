using System;
using System.Collections.Generic;

namespace FileFormats.DALRARIO
{
	/// <summary>
	/// This class defines functionality to access dictionary by value
	/// not just key value. This is convinient for GUI programming in Visual
	/// Studio since Design Tolos is not able to sort normal dictionary.
	/// </summary>
	/// <typeparam name="TKey">Type of the key</typeparam>
	/// <typeparam name="TValue">Type of the value</typeparam>
	public class ValueDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		/// <summary>
		/// This function iterates over the dictionaty to find whether there 
		/// IS such object with equal value or NOT.
		/// </summary>
		/// <param name="_TValue">Value to search dictionary for.</param>
		/// <returns>True in case there is such value in the dictionary</returns>
		public bool ContainsValue( TValue _TValue )
		{
			// This hides the base Dictionary.ContainsValue instead of overriding it. A call
			// through a Dictionary<TKey, TValue> reference still uses the base exact-equality
			// check.
			if ( 0 == this.Count )
				return false;

			KeyValuePair<TKey, TValue> pair;
			return findValue( _TValue, out pair );
		}

		/// <summary>
		/// This function iterates over the dictionaty to find whether there 
		/// IS such object with equal value or NOT.
		/// </summary>
		/// <param name="_TValue">Value to search dictionary for.</param>
		/// <param name="_TKey">OUTPUT argument that will receive the key.</param>
		/// <returns>True if object is found and the output object is filled 
		/// with appropriate key value</returns>
		public bool GetKeyForValue( TValue _TValue, out TKey _TKey )
		{
			// _TKey stays default(TKey) when nothing matches, including on an empty dictionary.
			_TKey = default(TKey);

			if ( 0 == this.Count )
				return false;

			KeyValuePair<TKey, TValue> pair;
			if ( this.findValue( _TValue, out pair ) )
			{
				_TKey = pair.Key;
				return true;
			}

			return false;
		}	// GetKeyForValue()

		/// <summary>
		/// This function searches the object with given value and provides
		/// caller with both the PAIR.
		/// </summary>
		/// <param name="_TValue">Value to do seek an object for.</param>
		/// <param name="_pair">OUTPUT argument that will receive pair.</param>
		/// <returns>True if object is find.</returns>
		private bool findValue( TValue _TValue, out KeyValuePair<TKey, TValue> _pair )
		{
			_pair = default( KeyValuePair<TKey, TValue> );

			if ( 0 != this.Count )
			{
				foreach ( KeyValuePair<TKey, TValue> pairIter in this )
				{
					// (a) ^ (b) - XOR operator
					// a - (value == null) - ValueDictionary".ContainsValue"( null ) func
					// b - (_TValue == null) - _TValue is null or not
					if ( ( pairIter.Value == null ) ^ ( _TValue == null ) )
						continue;

					// (c) && (d)- checking system.object by reference
					// c - (null != pairIter.Value) - pairIter.Value is not null
					// d - ( null != _TValue) - _TValue is not null
					// now, when we know NONE of the two is null 
					// (or BOTH are not null of course)
					// we can do Equals to the string representations of two.
					if ( ( null != pairIter.Value ) && ( null != _TValue ) )
					{
						// Values are compared by their ToString text with ordinal ignore-case, so
						// "Abc" and "ABC" match, and so do two different objects whose text is
						// equal. A null value matches only null.
						if ( !string.Equals(
							pairIter.Value.ToString(), _TValue.ToString(),
							StringComparison.OrdinalIgnoreCase ) )
							continue;
					}

					// if we're here, then WE'VE FOUND THE OBJECT in this pair.
					_pair = new KeyValuePair<TKey, TValue>( pairIter.Key, pairIter.Value );
					// The first match in enumeration order wins. With duplicate values, which key
					// comes back depends on Dictionary enumeration order.
					return true;
				}	// foreach ( ... )
			}	// if ( 0 != this.Count )

			// if we're here, then there is no pair with value passed and
			// we must return False...

			return false;
		}	// end findValue()


	}	// public class ValueDictionary<TKey, TValue>
}	// namespace DALRARIO
