/*
 * Holds the plain weekly schedule data. PlanTygodniowy creates eight PlanDnia days with indexes
 * 0–7. Each day holds twelve ZdarzeniePlanuDnia events numbered 0–11. Every event starts at 00:00
 * with action 0 and inactive.
 */
namespace KonfiguratorKalendarza
{
    // Całotygodniowy plan dnia
    class PlanTygodniowy
    {
        /// <summary>
        /// The array is filled right away in the constructor, so no element is ever null. A day
        /// index can be read directly, with no check.
        /// </summary>
        public PlanDnia[] dzien = new PlanDnia[8];
        public PlanTygodniowy()
        {
            for(int i = 0; i < 8; i++)
            {
                dzien[i] = new PlanDnia(i);
            }
        }
    }

    // Pojedyncza doba planu dnia
    class PlanDnia
    {
        public int DzienTygodnia { get; set; }
        public ZdarzeniePlanuDnia[] zdarzenie = new ZdarzeniePlanuDnia[12];
        public PlanDnia(int dzienTygodnia)
        {
            DzienTygodnia = dzienTygodnia;

            for (int i = 0; i < 12; i++)
            {
                zdarzenie[i] = new ZdarzeniePlanuDnia(i);
            }
        }
    }

    // Pojedyczne 12 zdarzeń planu dnia
    class ZdarzeniePlanuDnia
    {
        public int Numer { get; set; }
        public int Godzina { get; set; }
        public int Minuta { get; set; }
        public int Akcja { get; set; }
        public bool Active { get; set; }

        public ZdarzeniePlanuDnia(int numer)
        {
            Numer = numer;
            Godzina = 0;
            Minuta = 0;
            Akcja = 0;
            Active = false;
        }
    }
}
