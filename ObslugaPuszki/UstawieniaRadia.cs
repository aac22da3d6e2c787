using UrzadzenieHID;
using WspolneKlasy;

namespace ObslugaPuszki
{
    /// <summary>
    /// Zmiana pojedynczych parametrow radia puszki.
    /// </summary>
    public static class UstawieniaRadia
    {
        /// <summary>
        /// Czestotliwosc zegara ukladu radiowego; FRF = czestotliwosc * 2^19 / 32 MHz.
        /// </summary>
        private const ulong CzestotliwoscKwarcu = 32000000;

        public static RezultatFunkcji UstawNowaCzestotliwosc(HumanInterfaceDevice myDevice, uint czestotliwosc_Hz)
        {
            // The value is widened to ulong before the shift because Hz << 19 overflows 32 bits,
            // and the division truncates. For example, 868000000 Hz gives 868000000 * 524288 /
            // 32000000 = 14221312 = 0xD90000. At 1024 MHz or more, FRF needs more than 24 bits and
            // the byte casts drop the top bits.
            ulong frf = ((ulong)czestotliwosc_Hz << 19) / CzestotliwoscKwarcu;
            return FunkcjePuszki.UstawRejestryRadia(myDevice, new UstawienieRejestru[]
            {
                new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFMSB, Wartosc = (byte)(frf >> 16) },
                new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFMID, Wartosc = (byte)(frf >> 8) },
                new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFLSB, Wartosc = (byte)frf },
            });
        }

        /// <summary>
        /// Moc nadawania 0-15 na wyjsciu PA_BOOST z najwieksza moca maksymalna (REG_PACONFIG = 0xF0 | moc).
        /// </summary>
        public static RezultatFunkcji UstawNowaMocNadawania(HumanInterfaceDevice myDevice, byte moc)
        {
            // Only the low four bits of moc are used, so 20 (0x14) writes 0xF4.
            return FunkcjePuszki.UstawRejestryRadia(myDevice, new UstawienieRejestru[]
            {
                new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACONFIG, Wartosc = (byte)(0xF0 | (moc & 0x0F)) },
            });
        }
    }
}
