using System.Runtime.CompilerServices;

// The tests reach the internal cross-reference classes behind the plug-in's licence check.
[assembly: InternalsVisibleTo("ContactsXref.Tests")]
