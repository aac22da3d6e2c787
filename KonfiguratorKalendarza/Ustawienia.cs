namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Global settings held in static properties, so there is a single shared copy for the whole
    /// application.
    /// </summary>
    class Ustawienia
    {
        public static int Czulosc { get; set; }
        public static int Jasnosc { get; set; }
        public static int Dzien { get; set; }
        public static int Miesiac { get; set; }
        public static int Rok { get; set; } = System.DateTime.Now.Year;
        public static int Godzina { get; set; }
        public static int Minuta { get; set; }
        public static bool Auto { get; set; }
        public static bool Dziwiek { get; set; }
    }
}
