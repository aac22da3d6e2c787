namespace WspolneKlasy
{
    /// <summary>
    /// Rezultat funkcji obslugi puszki i urzadzen, wspolny dla wszystkich czesci programu.
    /// </summary>
    public enum RezultatFunkcji
    {
        /// <summary>
        /// Zero means success, and the others follow in declaration order (1-4), so inserting a
        /// member renumbers the ones after it.
        /// </summary>
        Sukces = 0,

        /// <summary>
        /// Urzadzenie odrzucilo PIN.
        /// </summary>
        ZlyPIN,

        /// <summary>
        /// Nie udalo sie polaczyc z puszka.
        /// </summary>
        WSTEPNE_POLACZENIE_NIEPOPRAWNE,

        /// <summary>
        /// Puszka nie odpowiedziala albo odpowiedziala bledem.
        /// </summary>
        BrakOdpowiedziPuszki,

        /// <summary>
        /// Urzadzenie radiowe nie odpowiedzialo albo odpowiedzialo nie to, o co pytano.
        /// </summary>
        BrakOdpowiedziUrzadzenia,
    }
}
