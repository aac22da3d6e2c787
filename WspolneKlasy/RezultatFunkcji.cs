namespace WspolneKlasy
{
    /// <summary>
    /// Rezultat funkcji obslugi puszki i urzadzen, wspolny dla wszystkich czesci programu.
    /// Sukces ma kilka nazw uzywanych przez rozne czesci programu; wszystkie sa ta sama wartoscia.
    /// </summary>
    public enum RezultatFunkcji
    {
        Sukces = 0,
        Ok = Sukces,
        SUCCEED = Sukces,
        Poprawnie = Sukces,
        Rezultat_Pozytywny = Sukces,
        Success = Sukces,

        /// <summary>
        /// Urzadzenie odrzucilo PIN.
        /// </summary>
        ZlyPIN,
        WrongPin = ZlyPIN,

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
