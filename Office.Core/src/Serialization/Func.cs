/*
 * Declares a one-argument delegate that returns a value, inside the serialization namespace.
 */
using System;

namespace Office.Core.Serialization
{
    delegate T2 Func<T1, T2>(T1 arg);
}
