using System.Runtime.CompilerServices;

// The event provider is internal, as in an imported interop assembly; the tests reach it directly.
[assembly: InternalsVisibleTo("ExaTrans.Tests")]
