/*
 * Holds opening and closing times as separate hour and minute integers, all starting at zero.
 */
using WspolneKlasy;

namespace KonfiguratorKalendarza
{
    class Scenariusz
    {
        public int GodzinaOtwarcia { get; set; }
        public int GodzinaZamkniecia { get; set; }
        public int MinutaOtwarcia { get; set; }
        public int MinutaZamkniecia { get; set; }
    }
}
