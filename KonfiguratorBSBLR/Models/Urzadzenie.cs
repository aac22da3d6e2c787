/*
 * Models one radio device for the configurator: its ID and name bytes, its PIN, and five settings
 * that pack into a single byte. Objects are built either from bytes found on the device (real) or
 * from defaults (virtual). Each communication method passes the HID handle, the static KlasaByte
 * and IdByte to FunkcjeUrzadzenia reads and writes at an address from adresyPamieci. Settings,
 * pairing, reset and PIN changes first call SprawdzPin, so pin must be filled in before those
 * calls. Settings go to and from the device through ZaladujDaneDoBufora and ZaladujDaneZBufora,
 * and two static tables hold radio register values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;
using ObslugaUrzadzenia;
using System.Windows;

namespace KonfiguratorBSBLR.Models
{
    /// <summary>
    /// Each instance holds both the last known values (nazwa, pin) and the pending edits
    /// (NazwaNowa, nowyPin). The write methods send the pending ones.
    /// </summary>
    public class Urzadzenie
    {

        #region Pola
        /// <summary>
        /// True for objects made by the parameterless or string constructor, false for the one
        /// built from device bytes.
        /// </summary>
        public bool I_am_virtual { get; set; }
        /// <summary>
        /// The ID as text, built by BitConverter.ToString, so bytes {0x01, 0xA2} become "01-A2".
        /// Virtual objects hold an empty string here. Read and written through ID.
        /// </summary>
        private string Id;
        public string nazwa { get; set; }
        public string NazwaNowa { get; set; }
        /// <summary>
        /// Name field size in bytes on the device. It is the read length in
        /// OdczytajNazweUrzadzenia, the padded write length in ZapiszNazwe and the limit in the
        /// Nazwa setter.
        /// </summary>
        public const int nazwaMaxLength = 20;
        /// <summary>
        /// Static, so every instance sends the same two class bytes with each read and write.
        /// </summary>
        public static byte[] KlasaByte = new byte[] { 0x01, 0x00 };
        public byte[] IdByte;
        public byte[] nazwaByte;
        /// <summary>
        /// One PIN digit per element. Only the low four bits of each are sent (see SprawdzPin2).
        /// </summary>
        public byte[] pin = new byte[4];
        /// <summary>
        /// Copied into pin only after UstawzPin's write succeeds.
        /// </summary>
        public byte[] nowyPin = new byte[4];
        #endregion


        #region Edytowalne parametry
        /// <summary>
        /// Static, so one value is shared by all instances rather than kept per device.
        /// </summary>
        public static int SelectedIndex { get; set; }
        /// <summary>
        /// These five values together form the one settings byte at address Ustawienia. The masks
        /// in ZaladujDaneDoBufora bound them: A, B and the frequency to two bits each (0 to 3), and
        /// each flag to one bit.
        /// </summary>
        public byte AnalizaListwyA { get; set; }
        public byte AnalizaListwyB { get; set; }
        public byte CzestotliwoscPracyUrzadzenia { get; set; }
        public bool SygnalizacjaBledow { get; set; }
        public bool SygnalizacjaUzyciaListwy { get; set; }

        #endregion

        #region Adresy pamieci
        /// <summary>
        /// Address bytes used in device reads and writes. PIN values are written as two bytes
        /// starting at the _Hi entry, and the matching _Lo entry is the next address.
        /// </summary>
        public enum adresyPamieci
        {
            ZablokownePinem = 0x00,
            NazwaASCII = 0x01,
            //UWAGA Ustawienia radia znajduja sie na adresach 10-20 wiec nie wolno ich uzywac
            CheckPIN_Hi = 0x15,
            CheckPIN_Lo = 0x16,
            AES_seed = 0x17,
            Ustawienia = 0x30,
            SetPIN_Hi = 0x31,
            SetPIN_Lo = 0x32,
            /// <summary>
            /// One address takes two commands: WlaczParowanie writes 0x01 here and ResetUrzadzenia
            /// writes 0x02.
            /// </summary>
            ParowanieReset = 0x33,
        };

        #endregion

        #region var dotyczące transmisji HID
        public static ushort SearchingTimeOut_ms = 6;
        public static ushort WritingTimeOut_ms = 200;
        public static ushort ReadingTimeOut_ms = 200;
        #endregion

        #region konstruktory obiektow urzadzenia
        /// <summary>
        /// Keeps both arrays by reference, turns the ID into text and the name into a UTF-8 string.
        /// Settings start at defaults until OdczytajNastawy replaces them.
        /// </summary>
        public Urzadzenie(byte[] Id, byte[] nazwa)
        {//tworzenie obiektu na podstawie bajtów z bufora urzadzenia
            IdByte = Id;
            nazwaByte = nazwa;
            I_am_virtual = false;
            this.Id = BitConverter.ToString(Id);
            this.nazwa = System.Text.Encoding.UTF8.GetString(nazwa);
            NazwaNowa = this.nazwa;
            WczytajUstawieniaDomyslne();
        }

        /// <summary>
        /// Virtual object: IdByte is eight zero bytes and nazwaByte is twenty zero bytes, so
        /// nothing comes from hardware.
        /// </summary>
        public Urzadzenie()
        {//tworzenie wirtualnego urządzenia z edytowalnymi parametrami
            IdByte = new byte[8];
            nazwaByte = new byte[nazwaMaxLength];
            I_am_virtual = true;
            Id = String.Empty;
            nazwa = "Nowa konfiguracja";
            NazwaNowa = nazwa;
            WczytajUstawieniaDomyslne();
        }

        /// <summary>
        /// Same as the parameterless constructor but with a caller-given name. It assigns the field
        /// directly, so the Nazwa length check is not applied.
        /// </summary>
        public Urzadzenie(string nazwa)
        {//tworzenie wirtualnego urządzenia z edytowalnymi parametrami z ustawieniami ogolnymi
            IdByte = new byte[8];
            nazwaByte = new byte[nazwaMaxLength];
            I_am_virtual = true;
            Id = String.Empty;
            this.nazwa = nazwa;
            NazwaNowa = this.nazwa;
            WczytajUstawieniaDomyslne();
        }
        #endregion

        #region domyslne wartosci edytowalnych parametrów
        /// <summary>
        /// Every constructor calls this, so a new object always packs to the same settings byte
        /// (0xD1, see ZaladujDaneDoBufora).
        /// </summary>
        private void WczytajUstawieniaDomyslne()
        {
            AnalizaListwyA = 0x01;
            AnalizaListwyB = 0x00;
            CzestotliwoscPracyUrzadzenia = 0x01;
            SygnalizacjaBledow = true;
            SygnalizacjaUzyciaListwy = true;
        }

        #endregion

        #region metody pomocnicze obiektu urzadzenia
        /// <summary>
        /// Measures length in ASCII bytes. A name over 20 bytes shows a message box and leaves
        /// nazwa unchanged instead of throwing. The lowercase nazwa property has no such check.
        /// </summary>
        public string Nazwa
        {
            get { return nazwa; }
            set
            {
                if (System.Text.Encoding.ASCII.GetBytes(value).Length > nazwaMaxLength)
                    MessageBox.Show("Nazwa nie moze przekraczac " + nazwaMaxLength + " znaków!", "Zbyt długa nazwa", MessageBoxButton.OK);
                else
                    nazwa = value;
            }
        }

        public string ID
        {
            get { return Id; }
            set { Id = value; }
        }

        /// <summary>
        /// Bit layout: bit 7 is the strip-use flag, bit 6 the error flag, bits 5–4 the frequency,
        /// bits 3–2 B and bits 1–0 A. Each field is masked, so A = 5 is sent as 1. Defaults give
        /// 0x80|0x40|0x10|0x00|0x01 = 0xD1, returned as a one-byte write payload.
        /// </summary>
        public byte[] ZaladujDaneDoBufora()
        {
            return new byte[] {(byte)((((Convert.ToByte(SygnalizacjaUzyciaListwy)<<7)&0x80)|((Convert.ToByte(SygnalizacjaBledow)<<6)&0x40)
                | ((CzestotliwoscPracyUrzadzenia<<4)&0x30)
                | ((AnalizaListwyB<<2)&0x0c)
                | ((AnalizaListwyA)&0x03))) };
        }

        /// <summary>
        /// Reverse of ZaladujDaneDoBufora. It reads only data[0] and ignores any further bytes, and
        /// an empty array throws IndexOutOfRangeException. Unpacking 0xD1 restores the defaults.
        /// </summary>
        public void ZaladujDaneZBufora(byte[] data)
        {
            //reg0
            SygnalizacjaUzyciaListwy = Convert.ToBoolean(data[0] & 0x80);
            // Convert.ToBoolean(int) gives true for any nonzero masked value, so 0x40 becomes
            // true.
            SygnalizacjaBledow = Convert.ToBoolean(data[0] & 0x40);
            // Shift first, then mask, so bits 5–4 land as 0 to 3. For example, 0xD1 >> 4 = 0x0D,
            // and 0x0D & 0x03 = 1.
            CzestotliwoscPracyUrzadzenia = (byte)((data[0] >> 4) & 0x03);
            AnalizaListwyB = (byte)((data[0] & 0x0c) >> 2);
            AnalizaListwyA = (byte)((data[0] & 0x03));
        }
        #endregion

        #region metody komunikacji z urzadzeniem

        /// <summary>
        /// Reads nazwaMaxLength bytes from NazwaASCII and decodes them with Encoding.Default.
        /// TrimEnd strips trailing whitespace, which removes the 0x20 padding that ZapiszNazwe
        /// adds.
        /// </summary>
        public RezultatFunkcji OdczytajNazweUrzadzenia(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji rezultat;
            byte[] DataOut;
            rezultat = FunkcjeUrzadzenia.Odczytaj(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.NazwaASCII, nazwaMaxLength, out DataOut);
            if (rezultat == RezultatFunkcji.Sukces)
            {
                nazwaByte = DataOut;
                nazwa = System.Text.Encoding.Default.GetString(DataOut).TrimEnd();
                // NazwaNowa starts from the name read, so ZapiszNazwe does not write an empty name.
                NazwaNowa = nazwa;
                return rezultat;
            }
            else
            {
                // On failure the placeholder text goes into both nazwa and nazwaByte. NazwaNowa
                // keeps its earlier value, and the failing result is passed on to the caller.
                nazwa = "Błąd odczytu nazwy";
                nazwaByte = System.Text.Encoding.UTF8.GetBytes(nazwa);
                return rezultat;
            }
        }

        /// <summary>
        /// Sends NazwaNowa, not nazwa. nazwaByte is replaced before the write whatever the write's
        /// outcome.
        /// </summary>
        public RezultatFunkcji ZapiszNazwe(HumanInterfaceDevice myDevice)
        {
            // ASCII gives one byte a character, so a longer NazwaNowa is cut to its first
            // nazwaMaxLength characters. Shorter names are padded with spaces (0x20) up to exactly
            // 20 bytes.
            if (NazwaNowa.Length > nazwaMaxLength) NazwaNowa = NazwaNowa.Substring(0, nazwaMaxLength);
            nazwaByte = System.Text.Encoding.ASCII.GetBytes(NazwaNowa);
            byte[] source = new byte[nazwaMaxLength];
            nazwaByte.CopyTo(source, 0);
            // Padding starts right after the encoded bytes. For example, "Hall1" is 5 bytes, so
            // indices 5 to 19 get fifteen spaces.
            for (int i = nazwaByte.Count(); i < nazwaMaxLength; i++)
            {
                source[i] = 0x20;
            }

            return FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.NazwaASCII, source);
        }

        /// <summary>
        /// Three passes over the three values give nine set-frequency and call pairs, in array
        /// order each pass. Success does not end the loop; only the first failure returns early
        /// with that result. When all succeed the radio is left on FrfFrequency[2].
        /// </summary>
        public RezultatFunkcji WybudzUrzadzenie(HumanInterfaceDevice myDevice)
        {
            // Passed as-is to UstawNowaCzestotliwosc, and the array order is the order in which
            // they are tried.
            uint[] FrfFrequency = new uint[] { 869600000, 868900000, 868600000 };

            RezultatFunkcji rezultat = RezultatFunkcji.Sukces;

            for (int powtorzenie = 0; powtorzenie < 3; powtorzenie++)
            {
                for (int rotacja = 0; rotacja < 3; rotacja++)
                {
                    if ((rezultat = UstawieniaRadia.UstawNowaCzestotliwosc(myDevice, FrfFrequency[rotacja])) != RezultatFunkcji.Sukces) return rezultat;
                    if ((rezultat = FunkcjeUrzadzenia.HejoChceZTobaGadac(myDevice, KlasaByte, IdByte)) != RezultatFunkcji.Sukces) return rezultat;
                }
            }
            return rezultat;
        }

        /// <summary>
        /// Same nine-step loop as WybudzUrzadzenie, but static and with four 0xFF bytes in place of
        /// an instance's IdByte.
        /// </summary>
        public static RezultatFunkcji WybudzWszystkieUrzadzenia(HumanInterfaceDevice myDevice)
        {
            uint[] FrfFrequency = new uint[] { 869600000, 868900000, 868600000 };
            RezultatFunkcji rezultat = RezultatFunkcji.Sukces;

            for (int powtorzenie = 0; powtorzenie < 3; powtorzenie++)
            {
                for (int rotacja = 0; rotacja < 3; rotacja++)
                {
                    if ((rezultat = UstawieniaRadia.UstawNowaCzestotliwosc(myDevice, FrfFrequency[rotacja])) != RezultatFunkcji.Sukces) return rezultat;
                    if ((rezultat = FunkcjeUrzadzenia.HejoChceZTobaGadac(myDevice, KlasaByte, new byte[] { 0xff, 0xff, 0xff, 0xff })) != RezultatFunkcji.Sukces) return rezultat;
                }
            }
            return rezultat;
        }

        public RezultatFunkcji OdezwijSie(HumanInterfaceDevice myDevice)
        {
            return FunkcjeUrzadzenia.OdezwijSie(myDevice, KlasaByte, IdByte);
        }

        /// <summary>
        /// Returns ZlyPIN when the byte read back from ZablokownePinem is 0x00 and Sukces
        /// otherwise. If the write or the read fails, that call's own result is returned instead.
        /// </summary>
        public RezultatFunkcji SprawdzPin2(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji rezultat = RezultatFunkcji.Sukces;
            byte[] dane = new byte[2];
            // Two digits per byte, low nibble first. PIN {1,2,3,4} gives 0x21 and 0x43. A digit
            // above 15 loses its high bits.
            dane[0] = (byte)((pin[0] & 0x0f) | ((pin[1] << 4) & 0xf0));
            dane[1] = (byte)((pin[2] & 0x0f) | ((pin[3] << 4) & 0xf0));
            if ((rezultat = FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.CheckPIN_Hi, dane)) == RezultatFunkcji.Sukces)
            {
                byte[] DataOut;
                if ((rezultat = FunkcjeUrzadzenia.Odczytaj(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.ZablokownePinem, 1, out DataOut)) == RezultatFunkcji.Sukces)
                {
                    if (DataOut[0] == 0x00) return RezultatFunkcji.ZlyPIN;
                    return RezultatFunkcji.Sukces;
                }
                return rezultat;
            }
            return rezultat;
        }

        /// <summary>
        /// Same exchange as SprawdzPin2, but any failure, including a failed write or read, gives
        /// false. Callers therefore report ZlyPIN also when the link fails.
        /// </summary>
        public Boolean SprawdzPin(HumanInterfaceDevice myDevice)
        {
            byte[] dane = new byte[2];
            dane[0] = (byte)((pin[0] & 0x0f) | ((pin[1] << 4) & 0xf0));
            dane[1] = (byte)((pin[2] & 0x0f) | ((pin[3] << 4) & 0xf0));
            if (FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.CheckPIN_Hi, dane) == RezultatFunkcji.Sukces)
            {
                byte[] DataOut;
                if (FunkcjeUrzadzenia.Odczytaj(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.ZablokownePinem, 1, out DataOut) == RezultatFunkcji.Sukces)
                {
                    if (DataOut[0] == 0x00) return false;
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Order: verify the old PIN, write the new one at SetPIN_Hi, then copy it into pin so
        /// later checks use it. If verification fails, nothing is written.
        /// </summary>
        public RezultatFunkcji UstawzPin(HumanInterfaceDevice myDevice)
        {
            if (!SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            RezultatFunkcji rezultat;
            byte[] dane = new byte[2];
            dane[0] = (byte)((nowyPin[0] & 0x0f) | ((nowyPin[1] << 4) & 0xf0));
            dane[1] = (byte)((nowyPin[2] & 0x0f) | ((nowyPin[3] << 4) & 0xf0));
            if ((rezultat = FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.SetPIN_Hi, dane)) == RezultatFunkcji.Sukces)
            {
                // Copies element by element, so pin and nowyPin stay separate arrays and later
                // edits to nowyPin do not change pin.
                for (int i = 0; i < 4; i++) pin[i] = nowyPin[i];
                return rezultat;
            }
            return rezultat;
        }

        public RezultatFunkcji ZapiszNastawy(HumanInterfaceDevice myDevice)
        {
            byte[] dane;
            // The byte reflects the fields as they are at call time, before the PIN exchange.
            dane = ZaladujDaneDoBufora();
            if (!SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            return FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.Ustawienia, dane);
        }

        /// <summary>
        /// After the PIN check it reads one byte at Ustawienia and unpacks it into the five fields.
        /// On a failed read the fields keep their values.
        /// </summary>
        public RezultatFunkcji OdczytajNastawy(HumanInterfaceDevice myDevice)
        {
            if (!SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            RezultatFunkcji rezultat;
            byte[] DataOut;
            if ((rezultat = FunkcjeUrzadzenia.Odczytaj(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.Ustawienia, 1, out DataOut)) == RezultatFunkcji.Sukces)
            {
                ZaladujDaneZBufora(DataOut);
                return rezultat;
            }
            return rezultat;
        }

        public RezultatFunkcji WlaczParowanie(HumanInterfaceDevice myDevice)
        {
            byte[] dane = new byte[] { 0x01 };

            if (!SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            return FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.ParowanieReset, dane);
        }

        public RezultatFunkcji ResetUrzadzenia(HumanInterfaceDevice myDevice)
        {
            byte[] dane = new byte[] { 0x02 };

            if (!SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            return FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.ParowanieReset, dane);
        }

        /// <summary>
        /// The device gets the seed first. The box side is switched on with the same seed only if
        /// that write succeeds, so a failed device write leaves the box unchanged. The seed length
        /// is not checked here.
        /// </summary>
        public RezultatFunkcji WlaczSzyfrowanie(HumanInterfaceDevice myDevice, byte[] seed)
        {
            RezultatFunkcji rezultat;
            if ((rezultat = FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.AES_seed, seed)) != RezultatFunkcji.Sukces) return rezultat;
            return UstawieniaPuszki.WlaczSzyfrowanieTransmisji(myDevice, seed);
        }

        /// <summary>
        /// Mirror of WlaczSzyfrowanie. It writes four 0xFF bytes to AES_seed, then switches off
        /// encryption on the box side only if that write succeeded.
        /// </summary>
        public RezultatFunkcji WylaczSzyfrowanie(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji rezultat;
            if ((rezultat = FunkcjeUrzadzenia.Zapisz(myDevice, KlasaByte, IdByte, (byte)adresyPamieci.AES_seed, new byte[] { 0xff, 0xff, 0xff, 0xff })) != RezultatFunkcji.Sukces) return rezultat;
            return UstawieniaPuszki.WylaczSzyfrowanieTransmisji(myDevice);
        }

        #endregion

        #region Domyslne wartości rejestrów używanych podczas komunikacji serwisowej oraz podczas normalnej pracy urzadzenia

        /// <summary>
        /// Static register-value pairs shared by all instances. Compared with
        /// konfiguracjaRadiaNormalnaPracaUrzadzenia, only the BITRATEMSB, FDEVMSB, FRFMID and
        /// FRFLSB entries differ.
        /// </summary>
        public static UstawienieRejestru[] konfiguracjaRadiaSerwisowa = new UstawienieRejestru[]
        {
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OPMODE,Wartosc= 0x01},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_BITRATEMSB,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_BITRATELSB,Wartosc = 0x80},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FDEVMSB,Wartosc = 0x03},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FDEVLSB,Wartosc = 0x33},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FRFMSB,Wartosc = 0xD9},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FRFMID,Wartosc = 0x53},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FRFLSB,Wartosc = 0x33},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PACONFIG,Wartosc = 0xFF},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PARAMP,Wartosc = 0x19},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OCP,Wartosc = 0x0b},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_LNA,Wartosc = 0x20},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXCONFIG,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RSSICONFIG,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RSSICOLLISION,Wartosc = 0x0A},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RSSITHRESH,Wartosc = 0x6C},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXBW,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_AFCBW,Wartosc = 0x0b},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OOKPEAK,Wartosc = 0x28},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OOKFIX,Wartosc = 0x0c},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OOKAVG,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_AFCFEI,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEDETECT,Wartosc = 0x40},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXTIMEOUT1,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXTIMEOUT2,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXDELAY,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OSC,Wartosc = 0x05},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEMSB,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PREAMBLELSB,Wartosc = 0x03},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCCONFIG,Wartosc = 0x93},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE1,Wartosc = 0x33},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE2,Wartosc = 0x81},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE3,Wartosc = 0x7E},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE4,Wartosc = 0x96},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE5,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE6,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE7,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE8,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG1,Wartosc = 0xD0},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG2,Wartosc = 0x40},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PAYLOADLENGTH,Wartosc = 0x42},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_NODEADRS,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_BROADCASTADRS,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FIFOTHRESH,Wartosc = 0x8f},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SEQCONFIG1,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SEQCONFIG2,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_TIMERRESOL,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_TIMER1COEF,Wartosc = 0xF5},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_TIMER2COEF,Wartosc = 0x20},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_IMAGECAL,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_LOWBAT,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_DIOMAPPING1,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_DIOMAPPING2,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PADAC,Wartosc = 0x87},
        };

        /// <summary>
        /// Same registers in the same order as konfiguracjaRadiaSerwisowa, with different values
        /// only in BITRATEMSB, FDEVMSB, FRFMID and FRFLSB. A change to any other register has to be
        /// made in both tables to keep them matching.
        /// </summary>
        public static UstawienieRejestru[] konfiguracjaRadiaNormalnaPracaUrzadzenia = new UstawienieRejestru[]
        {
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OPMODE,Wartosc= 0x01},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_BITRATEMSB,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_BITRATELSB,Wartosc = 0x80},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FDEVMSB,Wartosc = 0x13},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FDEVLSB,Wartosc = 0x33},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FRFMSB,Wartosc = 0xD9},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FRFMID,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FRFLSB,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PACONFIG,Wartosc = 0xFF},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PARAMP,Wartosc = 0x19},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OCP,Wartosc = 0x0b},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_LNA,Wartosc = 0x20},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXCONFIG,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RSSICONFIG,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RSSICOLLISION,Wartosc = 0x0A},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RSSITHRESH,Wartosc = 0x6C},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXBW,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_AFCBW,Wartosc = 0x0b},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OOKPEAK,Wartosc = 0x28},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OOKFIX,Wartosc = 0x0c},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OOKAVG,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_AFCFEI,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEDETECT,Wartosc = 0x40},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXTIMEOUT1,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXTIMEOUT2,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_RXDELAY,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_OSC,Wartosc = 0x05},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEMSB,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PREAMBLELSB,Wartosc = 0x03},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCCONFIG,Wartosc = 0x93},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE1,Wartosc = 0x33},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE2,Wartosc = 0x81},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE3,Wartosc = 0x7E},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE4,Wartosc = 0x96},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE5,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE6,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE7,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE8,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG1,Wartosc = 0xD0},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG2,Wartosc = 0x40},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PAYLOADLENGTH,Wartosc = 0x42},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_NODEADRS,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_BROADCASTADRS,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_FIFOTHRESH,Wartosc = 0x8f},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SEQCONFIG1,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_SEQCONFIG2,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_TIMERRESOL,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_TIMER1COEF,Wartosc = 0xF5},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_TIMER2COEF,Wartosc = 0x20},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_IMAGECAL,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_LOWBAT,Wartosc = 0x02},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_DIOMAPPING1,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_DIOMAPPING2,Wartosc = 0x00},
            new UstawienieRejestru{Adres = RejestryRadia_FSK_OOK.REG_PADAC,Wartosc = 0x87},
        };

        #endregion
    }
}
