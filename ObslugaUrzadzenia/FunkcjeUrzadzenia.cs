using System;
using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;

namespace ObslugaUrzadzenia
{
    /// <summary>
    /// Protokol radiowy do jednego urzadzenia, wysylany przez puszke.
    ///
    /// Pakiet do urzadzenia: [0..1] klasa, [2..5] id (FF FF FF FF = kazde urzadzenie klasy), [6] rozkaz, [7..] dane.
    /// Odpowiedz urzadzenia: [0..1] klasa, [2..5] id odpowiadajacego, [6] rozkaz | 0x80, [7..] dane.
    /// Rozkazy:
    ///   0x01 wybudzenie            bez odpowiedzi
    ///   0x02 odezwij sie           urzadzenie wlacza buzer i odpowiada bez danych
    ///   0x03 przedstaw sie         id pakietu to [0..2] id transmisji wyszukiwania i [3] szczelina; odpowiada urzadzenie,
    ///                              ktorego to szczelina, swoim id
    ///   0x04 odczyt pamieci        dane: adres MSB, adres LSB, dlugosc; odpowiedz: adres MSB, adres LSB, dlugosc, bajty
    ///   0x05 zapis pamieci         dane: adres MSB, adres LSB, dlugosc, bajty; odpowiedz: adres MSB, adres LSB, dlugosc
    /// </summary>
    public static class FunkcjeUrzadzenia
    {
        private const byte RozkazWybudzenie = 0x01;
        private const byte RozkazOdezwijSie = 0x02;
        private const byte RozkazPrzedstawSie = 0x03;
        private const byte RozkazOdczyt = 0x04;
        private const byte RozkazZapis = 0x05;
        /// <summary>
        /// This bit is OR-ed into the command byte of every reply, so read 0x04 is answered with
        /// 0x84.
        /// </summary>
        private const byte ZnacznikOdpowiedzi = 0x80;
        /// <summary>
        /// The header is class (2 bytes) + id (4 bytes) + command (1 byte).
        /// </summary>
        private const int DlugoscNaglowka = 7;

        public static RezultatFunkcji HejoChceZTobaGadac(HumanInterfaceDevice myDevice, byte[] klasa, byte[] id)
        {
            // This goes through WyslijPakietNACK because the wake-up command gets no reply.
            return FunkcjePuszki.WyslijPakietNACK(myDevice, ZbudujPakiet(klasa, id, RozkazWybudzenie, new byte[0]));
        }

        public static RezultatFunkcji OdezwijSie(HumanInterfaceDevice myDevice, byte[] klasa, byte[] id)
        {
            byte[] dane;
            // Only a header-only reply with zero data bytes is accepted.
            return WyslijIOdbierz(myDevice, klasa, id, RozkazOdezwijSie, new byte[0], 0, out dane);
        }

        /// <summary>
        /// Here adres is the 4-byte id field holding the search transmission id and the slot. The
        /// device that owns the slot returns its own id in id.
        /// </summary>
        public static RezultatFunkcji PrzedstawSie(HumanInterfaceDevice myDevice, byte[] klasa, byte[] adres, out byte[] id)
        {
            RezultatFunkcji rezultat;
            byte[] odpowiedz;
            id = null;
            if ((rezultat = FunkcjePuszki.WyslijPakietACK(myDevice, ZbudujPakiet(klasa, adres, RozkazPrzedstawSie, new byte[0]), out odpowiedz)) != RezultatFunkcji.Sukces)
                return rezultat;
            // The id bytes are not compared, because the reply carries the responder's id rather
            // than the slot address. A reply with any data bytes is rejected.
            if (odpowiedz.Length != DlugoscNaglowka || odpowiedz[0] != klasa[0] || odpowiedz[1] != klasa[1] || odpowiedz[6] != (RozkazPrzedstawSie | ZnacznikOdpowiedzi))
                return RezultatFunkcji.BrakOdpowiedziUrzadzenia;
            id = new byte[] { odpowiedz[2], odpowiedz[3], odpowiedz[4], odpowiedz[5] };
            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// Only the low 16 bits of adres are sent, and dlugosc goes in one byte, so it must be
        /// 0-255. The reply must be exactly 3 + dlugosc data bytes.
        /// </summary>
        public static RezultatFunkcji Odczytaj(HumanInterfaceDevice myDevice, byte[] klasa, byte[] id, int adres, int dlugosc, out byte[] dane)
        {
            RezultatFunkcji rezultat;
            byte[] odpowiedz;
            dane = null;
            byte[] parametry = new byte[] { (byte)(adres >> 8), (byte)adres, (byte)dlugosc };
            if ((rezultat = WyslijIOdbierz(myDevice, klasa, id, RozkazOdczyt, parametry, 3 + dlugosc, out odpowiedz)) != RezultatFunkcji.Sukces)
                return rezultat;
            // The echoed address and length must match the request, so a reply belonging to
            // another read is rejected.
            if (odpowiedz[0] != parametry[0] || odpowiedz[1] != parametry[1] || odpowiedz[2] != parametry[2])
                return RezultatFunkcji.BrakOdpowiedziUrzadzenia;
            dane = new byte[dlugosc];
            Array.Copy(odpowiedz, 3, dane, 0, dlugosc);
            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// dane.Length is sent in one byte, and a null dane throws.
        /// </summary>
        public static RezultatFunkcji Zapisz(HumanInterfaceDevice myDevice, byte[] klasa, byte[] id, int adres, byte[] dane)
        {
            RezultatFunkcji rezultat;
            byte[] odpowiedz;
            byte[] parametry = new byte[3 + dane.Length];
            parametry[0] = (byte)(adres >> 8);
            parametry[1] = (byte)adres;
            parametry[2] = (byte)dane.Length;
            dane.CopyTo(parametry, 3);
            // The device answers a write with only the 3-byte echo of address and length.
            if ((rezultat = WyslijIOdbierz(myDevice, klasa, id, RozkazZapis, parametry, 3, out odpowiedz)) != RezultatFunkcji.Sukces)
                return rezultat;
            if (odpowiedz[0] != parametry[0] || odpowiedz[1] != parametry[1] || odpowiedz[2] != parametry[2])
                return RezultatFunkcji.BrakOdpowiedziUrzadzenia;
            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// klasa needs at least 2 bytes and id at least 4. Extra bytes are ignored, and shorter
        /// arrays throw.
        /// </summary>
        private static byte[] ZbudujPakiet(byte[] klasa, byte[] id, byte rozkaz, byte[] dane)
        {
            byte[] pakiet = new byte[DlugoscNaglowka + dane.Length];
            pakiet[0] = klasa[0];
            pakiet[1] = klasa[1];
            Array.Copy(id, 0, pakiet, 2, 4);
            pakiet[6] = rozkaz;
            dane.CopyTo(pakiet, DlugoscNaglowka);
            return pakiet;
        }

        /// <summary>
        /// Wysyla rozkaz do urzadzenia i sprawdza, czy odpowiedzialo to urzadzenie, na ten rozkaz i z oczekiwana
        /// liczba bajtow danych; zwraca dane odpowiedzi.
        /// </summary>
        private static RezultatFunkcji WyslijIOdbierz(HumanInterfaceDevice myDevice, byte[] klasa, byte[] id, byte rozkaz, byte[] dane, int dlugoscDanychOdpowiedzi, out byte[] daneOdpowiedzi)
        {
            RezultatFunkcji rezultat;
            byte[] odpowiedz;
            daneOdpowiedzi = null;
            if ((rezultat = FunkcjePuszki.WyslijPakietACK(myDevice, ZbudujPakiet(klasa, id, rozkaz, dane), out odpowiedz)) != RezultatFunkcji.Sukces)
                return rezultat;
            // The length is tested first, so odpowiedz[6] and the loop below only index a reply of
            // the expected size.
            if (odpowiedz.Length != DlugoscNaglowka + dlugoscDanychOdpowiedzi || odpowiedz[6] != (rozkaz | ZnacznikOdpowiedzi))
                return RezultatFunkcji.BrakOdpowiedziUrzadzenia;
            // The reply must come from the addressed device: bytes 0-1 must equal klasa and bytes
            // 2-5 must equal id.
            for (int i = 0; i < 6; i++)
            {
                if (odpowiedz[i] != (i < 2 ? klasa[i] : id[i - 2]))
                    return RezultatFunkcji.BrakOdpowiedziUrzadzenia;
            }
            daneOdpowiedzi = new byte[dlugoscDanychOdpowiedzi];
            // Only the data after the 7-byte header is returned.
            Array.Copy(odpowiedz, DlugoscNaglowka, daneOdpowiedzi, 0, dlugoscDanychOdpowiedzi);
            return RezultatFunkcji.Sukces;
        }
    }
}
