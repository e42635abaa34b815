using System.Runtime.CompilerServices;

// The tests reach the program's internal classes (servers, service, Program).
[assembly: InternalsVisibleTo("RawWaveHost.Tests")]
