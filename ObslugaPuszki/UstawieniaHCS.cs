using System.Collections.Generic;

namespace ObslugaPuszki
{
    /// <summary>
    /// Wysylanie ramek w formacie HCS (PWM) jako pakietu OOK przez radio puszki.
    /// Jeden element czasowy TE ramki to jeden bit pakietu: 2500 bit/s, czyli TE = 400 us.
    /// </summary>
    public static class UstawieniaHCS
    {
        private const int PreambulaTE = 23;
        private const int NaglowekTE = 10;
        private const int DlugoscRamki = 29;

        /// <summary>
        /// Rejestry radia do wysylania ramki HCS jako pakietu: OOK, 433,92 MHz, 2500 bit/s, bez preambuly,
        /// slowa synchronizacji i CRC radia (ramka ma wlasna preambule i naglowek), stala dlugosc pakietu.
        /// </summary>
        public static UstawienieRejestru[] RejestryRadiaWysylanieJakoPakiet = new UstawienieRejestru[]
        {
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OPMODE, Wartosc = 0x21 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_BITRATEMSB, Wartosc = 0x32 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_BITRATELSB, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FDEVMSB, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FDEVLSB, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFMSB, Wartosc = 0x6C },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFMID, Wartosc = 0x7A },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFLSB, Wartosc = 0xE1 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACONFIG, Wartosc = 0xFF },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PARAMP, Wartosc = 0x09 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEMSB, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PREAMBLELSB, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCCONFIG, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG1, Wartosc = 0x00 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG2, Wartosc = 0x40 },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PAYLOADLENGTH, Wartosc = DlugoscRamki },
            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FIFOTHRESH, Wartosc = 0x8F },
        };

        /// <summary>
        /// Buduje ramke HCS z 8 bajtow danych: preambula (23 TE na przemian 1 i 0), naglowek (10 TE zera),
        /// potem 64 bity danych od najmlodszego bitu bajtu 0, kazdy po 3 TE: 1 = "100", 0 = "110".
        /// Bity ramki sa pakowane od najstarszego bitu bajtu; koniec ramki dopelniaja zera.
        /// </summary>
        public static byte[] GenerujRamkeHCS_8B_danych(byte[] dane)
        {
            List<bool> te = new List<bool>();
            for (int i = 0; i < PreambulaTE; i++)
                te.Add(i % 2 == 0);
            for (int i = 0; i < NaglowekTE; i++)
                te.Add(false);
            for (int i = 0; i < 8; i++)
            {
                for (int bit = 0; bit < 8; bit++)
                {
                    bool jedynka = ((dane[i] >> bit) & 0x01) != 0;
                    te.Add(true);
                    te.Add(!jedynka);
                    te.Add(false);
                }
            }

            byte[] ramka = new byte[DlugoscRamki];
            for (int i = 0; i < te.Count; i++)
            {
                if (te[i])
                    ramka[i / 8] |= (byte)(0x80 >> (i % 8));
            }
            return ramka;
        }
    }
}
