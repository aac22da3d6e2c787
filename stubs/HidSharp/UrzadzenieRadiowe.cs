// Zaslepka (stand-in) biblioteki HidSharp: zamiast prawdziwej puszki USB i urzadzen radiowych za nia.
// Jedno urzadzenie radiowe (listwa BSBLR albo sterownik Kalendarz) z wlasna pamiecia.
using System;
using System.Linq;
using System.Text;

namespace HidSharp
{
    /// <summary>
    /// Zaslepka urzadzenia radiowego. Pakiet: [0..1] klasa, [2..5] id, [6] rozkaz, [7..] dane; odpowiedz ma rozkaz | 0x80.
    /// Pamiec: 0x00 wynik sprawdzenia PINu (0 = zly), 0x01-0x14 nazwa, 0x15-0x16 PIN do sprawdzenia,
    /// 0x17-0x1A ziarno szyfrowania (FF FF FF FF = brak), 0x31-0x32 nowy PIN (przyjmowany po dobrym PINie);
    /// sterownik Kalendarz (klasa 02 00): 0x30 liczba pilotow, 0x121 rozkaz pilotow (1 dodaj, 2 usun, 4 usun wszystkie).
    /// </summary>
    internal class UrzadzenieRadiowe
    {
        private const int AdresWynikuPIN = 0x00;
        private const int AdresNazwy = 0x01;
        private const int DlugoscNazwy = 20;
        private const int AdresSprawdzeniaPIN = 0x15;
        private const int AdresZiarna = 0x17;
        private const int AdresNowegoPIN = 0x31;
        private const int AdresLiczbyPilotow = 0x30;
        private const int AdresRozkazuPilotow = 0x121;
        private const byte KlasaKalendarz = 0x02;

        private readonly byte[] klasa;
        private readonly byte[] id;
        private readonly byte[] pin;
        private readonly byte[] pamiec = new byte[0x200];

        private bool wybudzone;
        private int liczbaWybudzen;
        private byte[] idTransmisji;
        private bool znalezioneWTransmisji;

        /// <summary>
        /// PIN to cztery cyfry, pakowane tak jak wysyla je program: dwie cyfry w bajcie, pierwsza w mlodszej polowie.
        /// </summary>
        public UrzadzenieRadiowe(byte[] klasa, byte[] id, string pin, string nazwa)
        {
            this.klasa = klasa;
            this.id = id;
            this.pin = SpakujPIN(pin.Select(c => (byte)(c - '0')).ToArray());
            byte[] nazwaBajty = Encoding.ASCII.GetBytes(nazwa.PadRight(DlugoscNazwy).Substring(0, DlugoscNazwy));
            nazwaBajty.CopyTo(pamiec, AdresNazwy);
            for (int i = 0; i < 4; i++)
                pamiec[AdresZiarna + i] = 0xFF;
        }

        private static byte[] SpakujPIN(byte[] cyfry)
        {
            return new byte[] { (byte)((cyfry[0] & 0x0F) | (cyfry[1] << 4)), (byte)((cyfry[2] & 0x0F) | (cyfry[3] << 4)) };
        }

        /// <summary>
        /// Zwraca odpowiedz albo null, gdy urzadzenie milczy. Pakiet zaszyfrowany innym ziarnem niz
        /// ziarno urzadzenia jest dla niego szumem.
        /// </summary>
        public byte[] Odbierz(byte[] pakiet, byte[] ziarnoPuszki)
        {
            if (pakiet.Length < 6 || pakiet[0] != klasa[0] || pakiet[1] != klasa[1])
                return null;
            byte[] ziarno = new byte[4];
            Array.Copy(pamiec, AdresZiarna, ziarno, 0, 4);
            if (ziarnoPuszki != null && (ziarno.All(b => b == 0xFF) || !ziarno.SequenceEqual(ziarnoPuszki)))
                return null;

            byte[] adresat = new byte[4];
            Array.Copy(pakiet, 2, adresat, 0, 4);
            bool doMnie = adresat.SequenceEqual(id);

            // Pakiet bez rozkazu: potwierdzenie od wyszukiwania, ze to urzadzenie zostalo znalezione.
            if (pakiet.Length == 6)
            {
                if (doMnie && wybudzone && idTransmisji != null)
                    znalezioneWTransmisji = true;
                return null;
            }

            byte rozkaz = pakiet[6];
            if (rozkaz == 0x01)
            {
                if (doMnie || adresat.All(b => b == 0xFF))
                {
                    wybudzone = true;
                    liczbaWybudzen++;
                }
                return null;
            }
            if (!wybudzone)
                return null;

            if (rozkaz == 0x03)
                return PrzedstawSie(adresat);
            if (!doMnie || ((rozkaz == 0x04 || rozkaz == 0x05) && pakiet.Length < 10))
                return null;

            switch (rozkaz)
            {
                case 0x02:
                    return Odpowiedz(rozkaz, new byte[0]);
                case 0x04:
                    {
                        int adres = (pakiet[7] << 8) | pakiet[8];
                        int dlugosc = pakiet[9];
                        if (pakiet.Length != 10 || adres + dlugosc > pamiec.Length)
                            return null;
                        byte[] dane = new byte[3 + dlugosc];
                        Array.Copy(pakiet, 7, dane, 0, 3);
                        Array.Copy(pamiec, adres, dane, 3, dlugosc);
                        return Odpowiedz(rozkaz, dane);
                    }
                case 0x05:
                    {
                        int adres = (pakiet[7] << 8) | pakiet[8];
                        int dlugosc = pakiet[9];
                        if (pakiet.Length != 10 + dlugosc || adres + dlugosc > pamiec.Length)
                            return null;
                        Array.Copy(pakiet, 10, pamiec, adres, dlugosc);
                        PoZapisie(adres, dlugosc);
                        byte[] dane = new byte[3];
                        Array.Copy(pakiet, 7, dane, 0, 3);
                        return Odpowiedz(rozkaz, dane);
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Odpowiada w swojej szczelinie (0-126) wyszukiwania o danym id transmisji, dopoki wyszukiwanie nie
        /// potwierdzi, ze je znalazlo. Szczelina zalezy od id urzadzenia, id transmisji i liczby wybudzen.
        /// </summary>
        private byte[] PrzedstawSie(byte[] adres)
        {
            byte[] transmisja = new byte[] { adres[0], adres[1], adres[2] };
            if (idTransmisji == null || !idTransmisji.SequenceEqual(transmisja))
            {
                idTransmisji = transmisja;
                znalezioneWTransmisji = false;
            }
            if (znalezioneWTransmisji)
                return null;

            uint skrot = 2166136261;
            foreach (byte b in id.Concat(transmisja).Concat(BitConverter.GetBytes(liczbaWybudzen)))
                skrot = (skrot ^ b) * 16777619;
            if (adres[3] != skrot % 127)
                return null;
            return Odpowiedz(0x03, new byte[0]);
        }

        private void PoZapisie(int adres, int dlugosc)
        {
            bool zapisano(int a) { return a >= adres && a < adres + dlugosc; }

            if (zapisano(AdresSprawdzeniaPIN + 1))
                pamiec[AdresWynikuPIN] = (byte)(pamiec[AdresSprawdzeniaPIN] == pin[0] && pamiec[AdresSprawdzeniaPIN + 1] == pin[1] ? 1 : 0);
            if (zapisano(AdresNowegoPIN + 1) && pamiec[AdresWynikuPIN] != 0)
            {
                pin[0] = pamiec[AdresNowegoPIN];
                pin[1] = pamiec[AdresNowegoPIN + 1];
            }
            if (klasa[0] == KlasaKalendarz && zapisano(AdresRozkazuPilotow))
            {
                switch (pamiec[AdresRozkazuPilotow])
                {
                    case 0x01:
                        pamiec[AdresLiczbyPilotow]++;
                        break;
                    case 0x02:
                        if (pamiec[AdresLiczbyPilotow] > 0)
                            pamiec[AdresLiczbyPilotow]--;
                        break;
                    case 0x04:
                        pamiec[AdresLiczbyPilotow] = 0;
                        break;
                }
                pamiec[AdresRozkazuPilotow] = 0;
            }
        }

        private byte[] Odpowiedz(byte rozkaz, byte[] dane)
        {
            byte[] odpowiedz = new byte[7 + dane.Length];
            odpowiedz[0] = klasa[0];
            odpowiedz[1] = klasa[1];
            id.CopyTo(odpowiedz, 2);
            odpowiedz[6] = (byte)(rozkaz | 0x80);
            dane.CopyTo(odpowiedz, 7);
            return odpowiedz;
        }
    }
}
