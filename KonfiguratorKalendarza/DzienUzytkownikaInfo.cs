/*
 * Stores one user day as day and month integers plus an on/off flag, which start as 1, 1 and off.
 */
namespace KonfiguratorKalendarza
{
    class DzienUzytkownikaInfo
    {
        public int Dzien { get; set; }
        public int Miesiac { get; set; }
        public bool Wlaczone { get; set; }

        public DzienUzytkownikaInfo()
        {
            Dzien = 1;
            Miesiac = 1;
            Wlaczone = false;
        }
    }
}
