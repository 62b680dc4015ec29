using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PelsaRix.Tests")]
