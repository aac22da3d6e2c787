using System;
using System.IO;
using Xunit;

// Zmienna PUSZKA_ZASTEPCZA jest wspolna dla procesu, wiec testy nie moga biec rownolegle.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Testy
{
    /// <summary>
    /// Kazdy test dostaje wlasna kopie pliku urzadzen zaslepki puszki, wskazana zmienna PUSZKA_ZASTEPCZA.
    /// </summary>
    public abstract class TestyZPuszka : IDisposable
    {
        protected const int VID = 0x04D8;
        protected const int PID = 0x55AB;
        protected readonly string plikPuszki;

        protected TestyZPuszka()
        {
            plikPuszki = Path.Combine(Path.GetTempPath(), "puszka_" + Guid.NewGuid().ToString("N") + ".txt");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "puszka.txt"), plikPuszki);
            Environment.SetEnvironmentVariable("PUSZKA_ZASTEPCZA", plikPuszki);
        }

        public void Dispose()
        {
            File.Delete(plikPuszki);
            Environment.SetEnvironmentVariable("PUSZKA_ZASTEPCZA", null);
        }
    }
}
