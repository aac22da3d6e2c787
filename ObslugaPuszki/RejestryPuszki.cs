namespace ObslugaPuszki
{
    /// <summary>
    /// Rejestry wlasne puszki (poza rejestrami ukladu radiowego).
    /// </summary>
    public static class RejestryPuszki
    {
        /// <summary>
        /// Tryb pracy radia puszki, wybierany przez UstawieniaPuszki.ZmienRadio.
        /// </summary>
        public enum Radio : byte
        {
            def = 0,
            Czuwanie,
            ISM_taktowanie,
            Prestizja_MHz,
            RFIDle_WspofazaOdbioruCiagla,
            WareMode,
        }
    }
}
