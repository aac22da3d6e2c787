using System;
using UrzadzenieHID;
using WspolneKlasy;

namespace ObslugaPuszki
{
    /// <summary>
    /// Podstawowe funkcje puszki (Uniwersalny Konfigurator Radiowy, USB HID).
    ///
    /// Format raportow HID (64 bajty danych; bajt ID raportu dodaje HumanInterfaceDevice.Write):
    ///   rozkaz do puszki: [0] rozkaz, [1] dlugosc danych n, [2..2+n) dane, reszta 0x00.
    ///   odpowiedz puszki: [0] ten sam rozkaz, [1] status, [2] dlugosc danych n, [3..3+n) dane.
    /// Puszka odpowiada na kazdy raport dokladnie jednym raportem.
    /// Statusy: 0x00 wykonano, 0x01 brak odpowiedzi radiowej w czasie TimeOut, 0x02 bledny rozkaz lub dane.
    /// Rozkazy:
    ///   0x01 UstawRejestry          dane: pary (adres rejestru, wartosc), najwyzej 31 par w raporcie
    ///   0x02 ResetujRadio           bez danych; rejestry radia wracaja do wartosci po wlaczeniu
    ///   0x03 ZmienRadio             dane: [RejestryPuszki.Radio]
    ///   0x04 ZmienTimeOut           dane: czas oczekiwania na odpowiedz radiowa w ms, LSB, MSB
    ///   0x05 WlaczSzyfrowanie       dane: ziarno szyfrowania (4 bajty); kolejne pakiety ida szyfrowane
    ///   0x06 WylaczSzyfrowanie      bez danych; kolejne pakiety ida jawnie
    ///   0x07 WyslijPakietNACK       dane: pakiet radiowy; puszka nie czeka na odpowiedz
    ///   0x08 WyslijPakietACK        dane: pakiet radiowy; odpowiedz: pakiet odebrany w czasie TimeOut
    /// W trybie OOK (REG_OPMODE) pakiet jest wysylany tak jak jest, np. ramka HCS z UstawieniaHCS.
    /// </summary>
    public static class FunkcjePuszki
    {
        public const int DlugoscRaportu = 64;

        internal const byte RozkazUstawRejestry = 0x01;
        internal const byte RozkazResetujRadio = 0x02;
        internal const byte RozkazZmienRadio = 0x03;
        internal const byte RozkazZmienTimeOut = 0x04;
        internal const byte RozkazWlaczSzyfrowanie = 0x05;
        internal const byte RozkazWylaczSzyfrowanie = 0x06;
        internal const byte RozkazWyslijPakietNACK = 0x07;
        internal const byte RozkazWyslijPakietACK = 0x08;

        private const byte StatusWykonano = 0x00;
        private const byte StatusBrakOdpowiedziRadiowej = 0x01;

        /// <summary>
        /// Wpisuje tablice ustawien w rejestry radia puszki, po 31 par w raporcie.
        /// </summary>
        public static RezultatFunkcji UstawRejestryRadia(HumanInterfaceDevice myDevice, UstawienieRejestru[] ustawienia)
        {
            RezultatFunkcji rezultat = RezultatFunkcji.Sukces;
            byte[] odpowiedz;
            for (int poczatek = 0; poczatek < ustawienia.Length; poczatek += 31)
            {
                int ile = Math.Min(31, ustawienia.Length - poczatek);
                byte[] dane = new byte[ile * 2];
                for (int i = 0; i < ile; i++)
                {
                    dane[i * 2] = (byte)ustawienia[poczatek + i].Adres;
                    dane[i * 2 + 1] = ustawienia[poczatek + i].Wartosc;
                }
                if ((rezultat = WykonajRozkaz(myDevice, RozkazUstawRejestry, dane, out odpowiedz)) != RezultatFunkcji.Sukces)
                    return rezultat;
            }
            return rezultat;
        }

        public static RezultatFunkcji ResetujRadio(HumanInterfaceDevice myDevice)
        {
            byte[] odpowiedz;
            return WykonajRozkaz(myDevice, RozkazResetujRadio, new byte[0], out odpowiedz);
        }

        /// <summary>
        /// Wysyla jeden pakiet radiowy, bez oczekiwania na odpowiedz urzadzenia.
        /// </summary>
        public static RezultatFunkcji WyslijPakietNACK(HumanInterfaceDevice myDevice, byte[] pakiet)
        {
            byte[] odpowiedz;
            return WykonajRozkaz(myDevice, RozkazWyslijPakietNACK, pakiet, out odpowiedz);
        }

        /// <summary>
        /// Wysyla jeden pakiet radiowy i zwraca pakiet, ktory puszka odebrala w czasie TimeOut.
        /// </summary>
        public static RezultatFunkcji WyslijPakietACK(HumanInterfaceDevice myDevice, byte[] pakiet, out byte[] odpowiedz)
        {
            return WykonajRozkaz(myDevice, RozkazWyslijPakietACK, pakiet, out odpowiedz);
        }

        /// <summary>
        /// Wysyla jeden rozkaz do puszki i czyta jej odpowiedz.
        /// </summary>
        internal static RezultatFunkcji WykonajRozkaz(HumanInterfaceDevice myDevice, byte rozkaz, byte[] dane, out byte[] daneOdpowiedzi)
        {
            daneOdpowiedzi = null;
            if (dane.Length > DlugoscRaportu - 2)
                return RezultatFunkcji.BrakOdpowiedziPuszki;

            byte[] raport = new byte[DlugoscRaportu];
            raport[0] = rozkaz;
            raport[1] = (byte)dane.Length;
            dane.CopyTo(raport, 2);
            if (!myDevice.Write(raport))
                return RezultatFunkcji.BrakOdpowiedziPuszki;

            byte[] odpowiedz;
            if (!myDevice.Read(out odpowiedz) || odpowiedz.Length < 3 || odpowiedz[0] != rozkaz || odpowiedz[2] > odpowiedz.Length - 3)
                return RezultatFunkcji.BrakOdpowiedziPuszki;
            if (odpowiedz[1] == StatusBrakOdpowiedziRadiowej)
                return RezultatFunkcji.BrakOdpowiedziUrzadzenia;
            if (odpowiedz[1] != StatusWykonano)
                return RezultatFunkcji.BrakOdpowiedziPuszki;

            daneOdpowiedzi = new byte[odpowiedz[2]];
            Array.Copy(odpowiedz, 3, daneOdpowiedzi, 0, daneOdpowiedzi.Length);
            return RezultatFunkcji.Sukces;
        }
    }
}
