/*
 * Holds the astro variant of the weekly schedule: eight PlanDniaAstro days, indexed 0–7, each with
 * six events. Each event keeps seven Tryb entries numbered 0–6, each with its own hour and minute,
 * plus an action, an active flag and the TrybSeleced number. Everything starts at zero and
 * inactive.
 */
namespace KonfiguratorKalendarza
{
    // Całotygodniowy plan dnia
    class PlanTygodniowyAstro
    {
        public PlanDniaAstro[] dzien = new PlanDniaAstro[8];
        public PlanTygodniowyAstro()
        {
            for (int i = 0; i < 8; i++)
            {
                dzien[i] = new PlanDniaAstro(i);
            }
        }
    }

    // Pojedyncza doba planu dnia
    class PlanDniaAstro
    {
        public int DzienTygodnia { get; set; }
        public ZdarzeniePlanuDniaAstro[] zdarzenie = new ZdarzeniePlanuDniaAstro[6];

        public PlanDniaAstro(int dzienTygodnia)
        {
            DzienTygodnia = dzienTygodnia;
            for (int i = 0; i < 6; i++)
            {
                zdarzenie[i] = new ZdarzeniePlanuDniaAstro(i);
            }
        }
    }

    // Pojedyczne 6 zdarzeń planu dnia
    class ZdarzeniePlanuDniaAstro
    {
        /// <summary>
        /// The constructor always creates seven Tryb entries, numbered 0–6 and set to 00:00. Each
        /// one holds a separate time for the same event.
        /// </summary>
        public Tryb[] Tryb { get; set; }
        public int Akcja { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Starts at 0, the number of the first Tryb entry.
        /// </summary>
        public int TrybSeleced { get; set; }

        public ZdarzeniePlanuDniaAstro(int numer)
        {
            Tryb = new Tryb[7];
            for (int i = 0; i < 7; i++)
            {
                Tryb[i] = new Tryb(i);
            }
            Akcja = 0;
            Active = false;
            TrybSeleced = 0;
        }
    }

    class Tryb
    {
        public int Numer { get; set; }
        public int Godzina { get; set; }
        public int Minuta { get; set; }

        public Tryb(int numer)
        {
            Numer = numer;
            Godzina = 0;
            Minuta = 0;
        }
    }
}
