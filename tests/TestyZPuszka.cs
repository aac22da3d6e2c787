using System;
using System.IO;
using System.Threading;
using Xunit;
using WspolneKlasy;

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
            // A fresh file name for each test, so one test never sees devices changed by another.
            plikPuszki = Path.Combine(Path.GetTempPath(), "puszka_" + Guid.NewGuid().ToString("N") + ".txt");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "puszka.txt"), plikPuszki);
            // The variable is shared by the whole process, which is why the assembly turns off
            // parallel tests.
            Environment.SetEnvironmentVariable("PUSZKA_ZASTEPCZA", plikPuszki);
        }

        /// <summary>
        /// Wykonuje kroki po kolei; zwraca rezultat pierwszego, ktory sie nie udal.
        /// </summary>
        protected static RezultatFunkcji Kolejno(params Func<RezultatFunkcji>[] kroki)
        {
            foreach (Func<RezultatFunkcji> krok in kroki)
            {
                RezultatFunkcji rezultat = krok();
                // Later steps are not run once one fails.
                if (rezultat != RezultatFunkcji.Sukces)
                    return rezultat;
            }
            // With no steps, the result is Sukces.
            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// Szukanie we wlasnym watku, jak w MainWindow; co 100 ms, jak timer okna, nowe urzadzenia
        /// przechodza do listy okna.
        /// </summary>
        protected static void SzukajWWatku(ThreadStart szukaj, Action przeniesNoweUrzadzenia)
        {
            Thread watek = new Thread(szukaj);
            watek.Start();
            while (watek.IsAlive)
            {
                przeniesNoweUrzadzenia();
                // Join returns early when the search thread ends, so each pass waits at most 100
                // ms.
                watek.Join(100);
            }
        }

        public void Dispose()
        {
            File.Delete(plikPuszki);
            Environment.SetEnvironmentVariable("PUSZKA_ZASTEPCZA", null);
        }
    }
}
