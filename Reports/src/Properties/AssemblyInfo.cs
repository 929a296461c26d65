using System.Runtime.CompilerServices;

// The report tests build report structures with the generators, which are internal.
[assembly: InternalsVisibleTo("Reports.Tests")]
