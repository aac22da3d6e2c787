// Zaslepka (stand-in) biblioteki HidSharp: zamiast prawdziwej puszki USB i urzadzen radiowych za nia.
// Wykonuje raporty w formacie opisanym w ObslugaPuszki.FunkcjePuszki i nadaje pakiety do urzadzen z pliku.
using System;
using System.Collections.Generic;
using System.IO;

namespace HidSharp
{
    /// <summary>
    /// Zaslepka puszki: rejestry radia, tryb radia, czas oczekiwania, szyfrowanie i nadawanie pakietow.
    /// Stan puszki i jej urzadzen trwa przez caly proces, osobno dla kazdego pliku.
    /// </summary>
    internal class Puszka
    {
        public const int DlugoscRaportu = 64;

        private const byte RegOpMode = 0x01;
        private const byte StatusWykonano = 0x00;
        private const byte StatusBrakOdpowiedzi = 0x01;
        private const byte StatusBlednyRozkaz = 0x02;

        private static readonly Dictionary<string, Puszka> puszki = new Dictionary<string, Puszka>();

        private readonly List<UrzadzenieRadiowe> urzadzenia = new List<UrzadzenieRadiowe>();
        private readonly byte[] rejestry = new byte[0x80];
        private byte[] ziarno;

        public static Puszka Pobierz(string plik)
        {
            lock (puszki)
            {
                Puszka puszka;
                if (!puszki.TryGetValue(plik, out puszka))
                {
                    puszka = new Puszka(plik);
                    puszki.Add(plik, puszka);
                }
                return puszka;
            }
        }

        /// <summary>
        /// Plik: jedno urzadzenie w wierszu, "klasa;id;PIN;nazwa" (klasa i id szesnastkowo), # zaczyna komentarz.
        /// </summary>
        private Puszka(string plik)
        {
            foreach (string wiersz in File.ReadAllLines(plik))
            {
                string tresc = wiersz.Trim();
                if (tresc.Length == 0 || tresc.StartsWith("#"))
                    continue;
                string[] pola = tresc.Split(';');
                urzadzenia.Add(new UrzadzenieRadiowe(Convert.FromHexString(pola[0].Trim()), Convert.FromHexString(pola[1].Trim()), pola[2].Trim(), pola[3].Trim()));
            }
        }

        public byte[] WykonajRaport(byte[] raport)
        {
            lock (this)
            {
                byte rozkaz = raport[0];
                byte[] dane = new byte[Math.Min(raport[1], raport.Length - 2)];
                Array.Copy(raport, 2, dane, 0, dane.Length);
                byte[] daneOdpowiedzi = new byte[0];
                byte status = StatusWykonano;

                switch (rozkaz)
                {
                    case 0x01:
                        for (int i = 0; i + 1 < dane.Length; i += 2)
                            rejestry[dane[i] & 0x7F] = dane[i + 1];
                        break;
                    case 0x02:
                        Array.Clear(rejestry);
                        break;
                    // Tryb radia i czas oczekiwania nie zmieniaja zachowania zaslepki: urzadzenia odpowiadaja od razu.
                    case 0x03:
                    case 0x04:
                        if (dane.Length != (rozkaz == 0x03 ? 1 : 2))
                            status = StatusBlednyRozkaz;
                        break;
                    case 0x05:
                        ziarno = dane;
                        break;
                    case 0x06:
                        ziarno = null;
                        break;
                    case 0x07:
                        Nadaj(dane);
                        break;
                    case 0x08:
                        List<byte[]> odebrane = Nadaj(dane);
                        // Dwie odpowiedzi naraz zaklocaja sie nawzajem i puszka nie odbiera zadnej.
                        if (odebrane.Count == 1)
                            daneOdpowiedzi = odebrane[0];
                        else
                            status = StatusBrakOdpowiedzi;
                        break;
                    default:
                        status = StatusBlednyRozkaz;
                        break;
                }

                byte[] odpowiedz = new byte[DlugoscRaportu];
                odpowiedz[0] = rozkaz;
                odpowiedz[1] = status;
                odpowiedz[2] = (byte)daneOdpowiedzi.Length;
                daneOdpowiedzi.CopyTo(odpowiedz, 3);
                return odpowiedz;
            }
        }

        /// <summary>
        /// W trybie OOK (bity 6-5 REG_OPMODE = 01) pakiet jest ramka HCS, a jej 8 bajtow danych
        /// {0x01, id0..id3, klasa0, klasa1, 0x00} to wybudzenie; w FSK pakiet idzie do urzadzen tak jak jest.
        /// </summary>
        private List<byte[]> Nadaj(byte[] pakiet)
        {
            List<byte[]> odebrane = new List<byte[]>();
            if (((rejestry[RegOpMode] >> 5) & 0x03) == 0x01)
            {
                byte[] hcs = DekodujRamkeHCS(pakiet);
                if (hcs == null || hcs[0] != 0x01)
                    return odebrane;
                pakiet = new byte[] { hcs[5], hcs[6], hcs[1], hcs[2], hcs[3], hcs[4], 0x01 };
            }
            foreach (UrzadzenieRadiowe urzadzenie in urzadzenia)
            {
                byte[] odpowiedz = urzadzenie.Odbierz(pakiet, ziarno);
                if (odpowiedz != null)
                    odebrane.Add(odpowiedz);
            }
            return odebrane;
        }

        /// <summary>
        /// Ramka HCS: preambula 23 TE (1, 0, ...), naglowek 10 TE zer, 64 bity po 3 TE: "100" = 1, "110" = 0,
        /// od najmlodszego bitu bajtu 0; jeden TE to jeden bit pakietu, od najstarszego bitu bajtu.
        /// </summary>
        private static byte[] DekodujRamkeHCS(byte[] ramka)
        {
            Func<int, bool> te = i => i / 8 < ramka.Length && ((ramka[i / 8] << (i % 8)) & 0x80) != 0;
            for (int i = 0; i < 33; i++)
            {
                if (te(i) != (i < 23 && i % 2 == 0))
                    return null;
            }
            byte[] dane = new byte[8];
            for (int bit = 0; bit < 64; bit++)
            {
                int poczatek = 33 + bit * 3;
                if (!te(poczatek) || te(poczatek + 2))
                    return null;
                if (!te(poczatek + 1))
                    dane[bit / 8] |= (byte)(1 << (bit % 8));
            }
            return dane;
        }
    }
}
