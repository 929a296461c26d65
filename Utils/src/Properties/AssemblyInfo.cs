using System.Runtime.CompilerServices;

// The tests reach the internal ThreadSafeQueue and NodeConverter.
[assembly: InternalsVisibleTo("Utils.Tests")]
