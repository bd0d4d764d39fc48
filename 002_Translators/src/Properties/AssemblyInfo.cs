using System.Runtime.CompilerServices;

// The tests check the translators' own rules (texts, dimensions, the write of external references).
[assembly: InternalsVisibleTo("PrilaFens.Tests")]
