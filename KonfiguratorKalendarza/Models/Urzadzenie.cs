/*
 * Holds the in-memory settings of one calendar controller (hourly and astronomical plans, holiday
 * tables, relay configuration, clock, coordinates, name and PIN) and moves them to and from the
 * device as register reads and writes through FunkcjeUrzadzenia over a HumanInterfaceDevice. The
 * constructors fill default plan bytes, so a fresh object can be written out at once. Methods that
 * touch settings, the clock, pilots or the PIN change first submit the stored PIN through
 * SprawdzPin. They then transfer fixed register ranges and return at the first result other than
 * Sukces. Wake-up frames go out through FunkcjePuszki instead. Static members hold the controller
 * class bytes, timeouts and a service-mode radio register table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WspolneKlasy;
using ObslugaUrzadzenia;
using UrzadzenieHID;
using ObslugaPuszki;
using System.Windows.Threading;
using System.Windows;

namespace KonfiguratorKalendarza.Models
{
    /// <summary>
    /// Klasa reprezentuje urządzenie
    /// </summary>
    public class Urzadzenie 
    {

        /// <summary>
        /// Text form of IdByte made by BitConverter.ToString, so bytes 0x01, 0x0A give "01-0A".
        /// Virtual configurations keep it empty. It is exposed through ID, and no device call uses
        /// it.
        /// </summary>
        private string Id;
        /// <summary>
        /// One value serves three uses: the byte count read from the name register, the size of the
        /// padded buffer ZapiszNazwe writes, and the column width GetShortDescription pads the name
        /// to.
        /// </summary>
        public const int nazwaMaxLength = 20;

        /// <summary>
        /// Klasa kontrolera
        /// </summary>
        public static byte[] KlasaByte = { 0x02, 0x00 };

        /// <summary>
        /// Wlasciwosc okreslajaca, czy urzadzenie zdefiniowane w programie jest wirtualne
        /// </summary>
        public bool I_am_virtual { get; set; }

        /// <summary>
        /// Identyfikator urzadzenia w postaci bajtów.
        /// </summary>
        public byte[] IdByte;

        /// <summary>
        /// Nazwa urzadzenia w postaci bajtów.
        /// </summary>
        public byte[] nazwaByte;

        /// <summary>
        /// Właściwość udostępniająca publicznie nazwę urządzenia.
        /// </summary>
        public string nazwa { get; set; }

        /// <summary>
        /// Właściwość udostępniająca publicznie nową nazwę urządzenia.
        /// </summary>
        public string NazwaNowa { get; set; }

        /// <summary>
        /// Wybrany element w liście twoich urządzeń
        /// </summary>
        public static int SelectedIndex { get; set; }

        /// <summary>
        /// Właściwość udostępniająca aktualny tryb pracy
        /// </summary>
        public TrybKalendarza Tryb { get; set; }
        
        /// <summary>
        /// Właściwość udostępniająca plan godzinowy
        /// </summary>
        public byte[] PlanGodzinowy { get; set; }

        /// <summary>
        /// Właściwość udostępniająca plan astronomiczny
        /// </summary>
        public byte[] PlanAstro { get; set; }

        /// <summary>
        /// Właściwość udostępniająca listę dni wolnych użytkownika
        /// </summary>
        public byte[] DniWolneUzytkownika { get; set; }

        /// <summary>
        /// Właściwość udostępniająca listę dni wolnych ustawowo
        /// </summary>
        public byte[] DniWolneUstawowo { get; set; }

        /// <summary>
        /// Właściwość udostępniająca konfigurację bramy
        /// </summary>
        public byte[] KonfiguracjaOdbiornika { get; set; }

        /// <summary>
        /// Właściwość udostępniająca aktualną datę i godzinę
        /// </summary>
        public byte[] AktualnaDataIGodzina { get; set; }

        /// <summary>
        /// Właściwość udostępniająca WspolrzedneGPS
        /// </summary>
        public byte[] WspolrzedneGPS { get; set; }

        /// <summary>
        /// Właściwość udostępniająca LiczbaZarejestrowanychPilotow
        /// </summary>
        public byte LiczbaZarejestrowanychPilotow { get; set; }

        /// <summary>
        /// Właściwość udostępniająca pin
        /// </summary>
        public byte[] pin = new byte[4];

        /// <summary>
        /// Właściwość udostępniająca nowy pin
        /// </summary>
        public byte[] nowyPin = new byte[4];

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="Id">ID</param>
        /// <param name="nazwa">Nazwa urządzenia</param>
        public Urzadzenie(byte[] Id, byte[] nazwa)
        {
            // Builds an object for a real controller. The passed arrays themselves are stored in
            // IdByte and nazwaByte, not copies, so later changes by the caller show through here.
            this.IdByte = Id;
            this.nazwaByte = nazwa;
            this.I_am_virtual = false;
            // Only this constructor derives the text Id from the bytes. The other two leave it
            // empty.
            this.Id = BitConverter.ToString(Id);
            // The name is decoded as UTF-8 without trimming, whereas OdczytajNazweUrzadzenia trims
            // trailing whitespace after reading.
            this.nazwa = Encoding.UTF8.GetString(nazwa);
            this.NazwaNowa = this.nazwa;
            // The hourly plan is 8 blocks of 24 bytes, which is 192. ZapiszNastawy and
            // OdczytajNastawy move it one 24-byte block per register transfer. The astronomical
            // plan is 96 bytes, which those methods move as 4 blocks of 24.
            this.PlanGodzinowy = new byte[8 * 3 * 8];
            this.PlanAstro = new byte[8 * 3 * 4];
            // Sizes match the register reads in OdczytajNastawy. There are 2 bytes of
            // statutory-holiday bits, 28 bytes of user holidays, and 6 bytes of receiver
            // configuration, of which the first 4 are relay states. The 5 clock bytes are hour,
            // minute, day, month and year minus 2000. The coordinates take 4 bytes.
            this.DniWolneUstawowo = new byte[2];
            this.DniWolneUzytkownika = new byte[28];
            this.KonfiguracjaOdbiornika = new byte[6];
            this.AktualnaDataIGodzina = new byte[5];
            this.WspolrzedneGPS = new byte[4];
            // In each 24-byte block of the hourly plan, the even offsets 0, 2, …, 22 get 0x60 and
            // the odd offsets stay zero. Block 1, for example, sets indexes 24, 26, …, 46. The
            // last index touched is 7*24+22 = 190.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 12; j++)
                    this.PlanGodzinowy[i * 24 + j * 2] = 0x60;
            }
            // The astronomical plan is filled as 8 groups of 12 bytes, setting even offsets 0 to
            // 10 to 0x18. The last index written is 7*12+10 = 94, so the whole 96-byte array is
            // covered.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                    this.PlanAstro[i * 12 + j * 2] = 0x18;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Urzadzenie()
        {
            // Creates a virtual configuration not tied to a controller. IdByte is eight zero
            // bytes, and nazwaByte is a zeroed buffer of nazwaMaxLength. The name is a fixed
            // default text that is not copied into nazwaByte.
            this.IdByte = new byte[8];
            this.nazwaByte = new byte[Urzadzenie.nazwaMaxLength];
            this.I_am_virtual = true;
            this.Id = string.Empty;
            this.nazwa = "Nowa konfiguracja";
            this.NazwaNowa = this.nazwa;
            this.PlanGodzinowy = new byte[8 * 3 * 8];
            this.PlanAstro = new byte[8 * 3 * 4];
            this.DniWolneUstawowo = new byte[2];
            this.DniWolneUzytkownika = new byte[28];
            this.KonfiguracjaOdbiornika = new byte[6];
            this.AktualnaDataIGodzina = new byte[5];
            this.WspolrzedneGPS = new byte[4];
            // Default plan bytes are identical to those set by the other constructors, so virtual
            // and real objects start from the same schedule.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 12; j++)
                    this.PlanGodzinowy[i * 24 + j * 2] = 0x60;
            }
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                    this.PlanAstro[i * 12 + j * 2] = 0x18;
            }
        }
        
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="nazwa">Nazwa urządzenia</param>
        public Urzadzenie(string nazwa)
        {
            // Same as the parameterless constructor except that the caller chooses the name.
            // nazwaByte still stays zeroed until ZapiszNazwe or OdczytajNazweUrzadzenia fills it.
            this.IdByte = new byte[8];
            this.nazwaByte = new byte[Urzadzenie.nazwaMaxLength];
            this.I_am_virtual = true;
            this.Id = string.Empty;
            this.nazwa = nazwa;
            this.NazwaNowa = this.nazwa;
            this.PlanGodzinowy = new byte[8 * 3 * 8];
            this.PlanAstro = new byte[8 * 3 * 4];
            this.DniWolneUstawowo = new byte[2];
            this.DniWolneUzytkownika = new byte[28];
            this.KonfiguracjaOdbiornika = new byte[6];
            this.AktualnaDataIGodzina = new byte[5];
            this.WspolrzedneGPS = new byte[4];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 12; j++)
                    this.PlanGodzinowy[i * 24 + j * 2] = 0x60;
            }
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                    this.PlanAstro[i * 12 + j * 2] = 0x18;
            }
        }

        /// <summary>
        /// Właściwość pozwalająca na publiczny odczyt nazwy
        /// </summary>
        public string Nazwa
        {
            // Reads and writes the same string as the auto-property nazwa, so changes through
            // either name are seen by both.
            get { return this.nazwa; }
            set { this.nazwa = value; }
        }

        /// <summary>
        /// Właściwość pozwalająca na odczyt ID z poza klasy
        /// </summary>
        public string ID
        {
            // Setting ID changes only the text. IdByte, which every device call addresses, stays
            // as it was.
            get { return this.Id; }
            set { this.Id = value; }
        }

        /// <summary>
        /// Funkcja zwracająca krótki opis urządzenia
        /// </summary>
        public string GetShortDescription(bool newName)
        {
            // Builds a three-line summary: name and mode, the four relay states, and the two
            // holiday counts. With newName true the pending edit NazwaNowa is shown instead of the
            // current name.
            string enter = Environment.NewLine;

            string nazwa;
            if (newName)
                nazwa = NazwaNowa;
            else
                nazwa = this.nazwa;

            int licznikDniWolnychUstawowych = 0;
            int licznikDniWolnychUzytkownika = 0;
            // Statutory holidays are bit flags. Flag i sits in byte i/8 at bit i%8, and only flags
            // 0 to 13 are counted. With DniWolneUstawowo = {0x05, 0x01}, bits 0 and 2 of byte 0
            // and bit 0 of byte 1 (i = 8) are set, so the count is 3.
            for (int i = 0; i < 14; i++)
            {
                if (Convert.ToBoolean((DniWolneUstawowo[i / 8] >> (i % 8)) & 0x01))
                    licznikDniWolnychUstawowych++;
            }
            // User holidays count one per nonzero byte, but only the first 14 of the 28 bytes are
            // examined.
            for (int i = 0; i < 14; i++)
            {
                if (DniWolneUzytkownika[i] != 0x00)
                    licznikDniWolnychUzytkownika++;
            }

            // PadRight never shortens, so a name longer than nazwaMaxLength pushes the rest of the
            // line right. Each relay text gets its comma and is padded to 8 characters. The counts
            // are right-aligned to two characters. The mode is printed with the enum's ToString.
            return "Nazwa: " 
                + nazwa.PadRight(Urzadzenie.nazwaMaxLength, ' ') 
                + ",\t\tTryb pracy: " + this.Tryb 
                + enter + "PK1: " 
                + (Brama.GetStanPrzekaznikaFromInteger(this.KonfiguracjaOdbiornika[0]) + ",").PadRight(8, ' ') + " PK2: " 
                + (Brama.GetStanPrzekaznikaFromInteger(this.KonfiguracjaOdbiornika[1]) + ",").PadRight(8, ' ') + " PK3: " 
                + (Brama.GetStanPrzekaznikaFromInteger(this.KonfiguracjaOdbiornika[2]) + ",").PadRight(8, ' ') + " PK4: " 
                + (Brama.GetStanPrzekaznikaFromInteger(this.KonfiguracjaOdbiornika[3]) + ",").PadRight(8, ' ')
                + enter + "Liczba dni wolnych użytkownika: " + licznikDniWolnychUzytkownika.ToString().PadLeft(2 , ' ') 
                + ",    Liczba dni ustawowo wolnych: " + licznikDniWolnychUstawowych.ToString().PadLeft(2, ' ') + string.Empty;
        }

        #region functions

        /// <summary>
        /// Funkcja odczytująca nazwę urządzenia
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji OdczytajNazweUrzadzenia(HumanInterfaceDevice myDevice)
        {
            byte[] nazwa;
            // Reads nazwaMaxLength bytes starting at the NazwaASCII_0 register of this controller,
            // addressed by KlasaByte and IdByte.
            RezultatFunkcji odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.NazwaASCII_0, Urzadzenie.nazwaMaxLength, out nazwa);

            if (odpowiedz == RezultatFunkcji.Sukces)
            {
                // Trailing whitespace, such as the space padding written by ZapiszNazwe, is
                // removed, while trailing zero bytes are not whitespace and stay. NazwaNowa is
                // reset to the device name so a later edit starts from it.
                this.nazwaByte = nazwa;
                this.nazwa = Encoding.Default.GetString(nazwa).TrimEnd();   //Obcięcie pustych znaków
                this.NazwaNowa = this.nazwa;
                return odpowiedz;
            }
            else
            {
                // On failure a placeholder message replaces both the name and its bytes. NazwaNowa
                // keeps its previous value, and the transport result is passed back unchanged.
                this.nazwa = "Błąd odczytu nazwy";
                this.nazwaByte = Encoding.UTF8.GetBytes(this.nazwa);
                return odpowiedz;
            }
        }

        /// <summary>
        /// Funkcja zapisująca nazwę urządzenia
        /// </summary>
        /// <param name="myDevice">Urzadzenie</param>
        public RezultatFunkcji ZapiszNazwe(HumanInterfaceDevice myDevice)
        {
            // Encoding.ASCII replaces every character outside ASCII, such as Polish letters, with
            // '?'. NazwaNowa must encode to at most nazwaMaxLength bytes, otherwise CopyTo throws
            // ArgumentException. Only nazwaByte changes here; nazwa is not updated even after a
            // successful write.
            this.nazwaByte = Encoding.ASCII.GetBytes(NazwaNowa);
            byte[] nazwaDoZapisu = new byte[Urzadzenie.nazwaMaxLength];
            nazwaByte.CopyTo(nazwaDoZapisu, 0);   //Kopiowanie do tablicy 20 bajtowej

            // Fills the rest of the 20-byte buffer with spaces. For "Brama", 5 bytes are copied
            // and indexes 5 to 19 become 0x20.
            for (int i = nazwaByte.Count(); i < nazwaMaxLength; i++)
                nazwaDoZapisu[i] = (byte)' ';

            return FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.NazwaASCII_0, nazwaDoZapisu);
        }

        /// <summary>
        /// Funkcja wysyłajaca ramkę wybudzającą konkretne urządzenie
        /// </summary>
        /// <param name="myDevice">Wskaźnik na puszkę na której wysyłana jest wiadomość</param>
        public RezultatFunkcji WybudzUrzadzenie(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz = RezultatFunkcji.Sukces;

            // The 8-byte message carries 0x01, the first four IdByte values and the two class
            // bytes, followed by a zero byte. Bytes 4 to 7 of IdByte are not sent. UstawieniaHCS
            // turns this into the radio frame.
            byte[] msgBufor = { 0x01, IdByte[0], IdByte[1], IdByte[2], IdByte[3], KlasaByte[0], KlasaByte[1], 0x00 };
            byte[] ramka = UstawieniaHCS.GenerujRamkeHCS_8B_danych(msgBufor);
            // The same frame is sent three times. The first send that does not return Sukces ends
            // the method with that result, so Sukces means all three sends succeeded.
            for (int i = 0; i < 3; i++)
            {
                if ((odpowiedz = FunkcjePuszki.WyslijPakietNACK(myDevice, ramka)) != RezultatFunkcji.Sukces)
                {
                    return odpowiedz;
                }
            }

            return odpowiedz;
        }

        /// <summary>
        /// Funkcja wysyłajaca ramkę wybudzającą wszystkie urządzenia
        /// </summary>
        /// <param name="myDevice">Wskaźnik na puszkę na której wysyłana jest wiadomość</param>
        public static RezultatFunkcji WybudzWszystkieUrzadzenia(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz = RezultatFunkcji.Sukces;

            // Identical to WybudzUrzadzenie except that all four address bytes are 0xFF instead of
            // an Id. Being static, it needs no object.
            byte[] msgBufor = { 0x01, 0xFF, 0xFF, 0xFF, 0xFF, KlasaByte[0], KlasaByte[1], 0x00 };
            byte[] ramka = UstawieniaHCS.GenerujRamkeHCS_8B_danych(msgBufor);

            for (int i = 0; i < 3; i++)
            {
                if ((odpowiedz = FunkcjePuszki.WyslijPakietNACK(myDevice, ramka)) != RezultatFunkcji.Sukces)
                {
                    return odpowiedz;
                }
            }

            return odpowiedz;
        }

        /// <summary>
        /// Funkcja pytajaca się czy istnieje urządzenie
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji OdezwijSie(HumanInterfaceDevice myDevice)
        {
            // A plain presence query with no PIN step, so it works before the PIN is known.
            return FunkcjeUrzadzenia.OdezwijSie(myDevice, Urzadzenie.KlasaByte, this.IdByte);
        }

        /// <summary>
        /// Funkcja sprawdzająca i ustawiająca pin. Działa tak samo jak funkcja SprawdzPin, ale zwraca rezultat funkcji
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji SprawdzPin2(HumanInterfaceDevice myDevice)
        {
            // Packs the four PIN digits two per byte, the even-index digit in the low nibble and
            // the odd-index digit in the high nibble. PIN {1,2,3,4} gives 0x21, 0x43. Only the low
            // 4 bits of each digit are kept, so a digit of 10 or more loses its upper bits.
            RezultatFunkcji odpowiedz = RezultatFunkcji.Sukces;
            byte[] pinZakodowany = { (byte)((this.pin[0] & 0x0F) | ((this.pin[1] << 4) & 0xF0)), (byte)((this.pin[2] & 0x0F) | ((this.pin[3] << 4) & 0xF0)) };
            // The packed PIN is written to CheckPIN_LSB, and then one byte is read from
            // DostepZablokowanyPinem. A zero there yields ZlyPIN and any other value yields
            // Sukces. A failure in either transfer is returned as is, so callers can tell it apart
            // from a wrong PIN.
            if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.CheckPIN_LSB, pinZakodowany)) == RezultatFunkcji.Sukces)
            {
                byte[] odebranyPin;
                if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DostepZablokowanyPinem, 1, out odebranyPin)) == RezultatFunkcji.Sukces)
                {
                    if (odebranyPin[0] == 0x00)
                        return RezultatFunkcji.ZlyPIN;
                    else
                        return RezultatFunkcji.Sukces;
                }
                else
                    return odpowiedz;
            }
            else
                return odpowiedz;
        }

        /// <summary>
        /// Funkcja sprawdzająca i ustawiająca pin
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public bool SprawdzPin(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz = RezultatFunkcji.Sukces;
            // Same packing and verdict as SprawdzPin2. Any transport failure is reported here as
            // false too, so callers see it as ZlyPIN.
            byte[] pinZakodowany = { (byte)((this.pin[0] & 0x0F) | ((this.pin[1] << 4) & 0xF0)), (byte)((this.pin[2] & 0x0F) | ((this.pin[3] << 4) & 0xF0)) };
            if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.CheckPIN_LSB, pinZakodowany)) == RezultatFunkcji.Sukces)
            {
                byte[] odebranyPin;
                if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DostepZablokowanyPinem, 1, out odebranyPin)) == RezultatFunkcji.Sukces)
                {
                    if (odebranyPin[0] == 0x00)
                        return false;
                    else
                        return true;
                }
                else
                    return false;
            }
            else 
                return false;
        }

        /// <summary>
        /// Funkcja ustawiająca nowy pin
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji UstawzPin(HumanInterfaceDevice myDevice)
        {
            // The stored current PIN must pass first. The new PIN is packed the same way as in
            // SprawdzPin2 and written to SetPIN_LSB instead of CheckPIN_LSB.
            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            RezultatFunkcji odpowiedz;
            byte[] pinZakodowany = { (byte)((this.nowyPin[0] & 0x0F) | ((this.nowyPin[1] << 4) & 0xF0)), (byte)((this.nowyPin[2] & 0x0F) | ((this.nowyPin[3] << 4) & 0xF0)) };
            if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.SetPIN_LSB, pinZakodowany)) == RezultatFunkcji.Sukces)
            {
                // After the device accepts the new PIN, later PIN checks must send it. The digits
                // are copied one by one, so pin and nowyPin stay separate arrays and editing
                // nowyPin afterwards does not change pin. On failure pin keeps the old digits.
                for (int i = 0; i < 4; i++)       //Zapis do obecnej wartości
                    this.pin[i] = this.nowyPin[i];
                return odpowiedz;
            }
            else 
                return odpowiedz;
        }

        /// <summary>
        /// Funkcja zapisująca nastawy
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji ZapiszNastawy(HumanInterfaceDevice myDevice)
        {
            // Every configuration call starts by sending the PIN. A false result, including one
            // caused by a failed transfer, stops the call with ZlyPIN.
            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            RezultatFunkcji odpowiedz;
            // Only the plan for the current mode is written, and both plans share the
            // PlanGodzAstro register area. Hourly mode writes 8 blocks at offsets 0, 24, …, 168
            // and then sets the flag to 0x00. The other mode writes 4 blocks (96 bytes) and sets
            // the flag to 0x01. The flag is written after its plan.
            if (this.Tryb == TrybKalendarza.Godzinowy)
            {
                for (int i = 0; i < 8; i++)
                {
                    byte[] bufor = new byte[24];
                    Array.Copy(this.PlanGodzinowy, (i * 24), bufor, 0, 24);
                    if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstro + i * 24, bufor)) != RezultatFunkcji.Sukces)
                        return odpowiedz;
                }
                if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstroFlag, new byte[1] { 0x00 })) != RezultatFunkcji.Sukces)
                    return odpowiedz;
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    byte[] bufor = new byte[24];
                    Array.Copy(this.PlanAstro, (i * 24), bufor, 0, 24);
                    if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstro + i * 24, bufor)) != RezultatFunkcji.Sukces)
                        return odpowiedz;
                }
                if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstroFlag, new byte[1] { 0x01 })) != RezultatFunkcji.Sukces)
                    return odpowiedz;
            }
           
            // Holiday tables are written whole: 2 bytes of statutory bits, then 28 user bytes. A
            // failure in the first skips the second.
            if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DzienWolnyUstawowo_LSB, this.DniWolneUstawowo)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DzienWolnyUzytkownika_0_LSB, this.DniWolneUzytkownika)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else
            {
                // Only the first four relay bytes are shifted; bytes 4 and 5 are sent unchanged.
                // Byte arithmetic wraps, so 255 would go out as 0. A local value of 0 goes out as
                // 1.
                for (int i = 0; i < 4; i++)
                    this.KonfiguracjaOdbiornika[i]++;                       //Zwiekszamy wszystkie konfiguracje przekaznikow o 1, bo nie identyfikujemy stanu 0 (beznapieciowy), tylko dzięki temu wszystkie dziala
                if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.KonfiguracjaPrzekaznika_1, KonfiguracjaOdbiornika)) != RezultatFunkcji.Sukces)
                {
                    // The shift is undone on both outcomes, so the object always keeps the local
                    // values that OdczytajNastawy produces.
                    for (int i = 0; i < 4; i++)
                        this.KonfiguracjaOdbiornika[i]--;
                    return odpowiedz;
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                        this.KonfiguracjaOdbiornika[i]--;                       //Po wysyłce wracamy do wartości oryginalnej

                    // The clock is set from the PC's local time, and the year is stored minus
                    // 2000. OdczytajDateIStatusGPS adds 2000 back. The clock is written last, only
                    // after every setting before it was accepted.
                    this.AktualnaDataIGodzina[0] = (byte)DateTime.Now.Hour;
                    this.AktualnaDataIGodzina[1] = (byte)DateTime.Now.Minute;
                    this.AktualnaDataIGodzina[2] = (byte)DateTime.Now.Day;
                    this.AktualnaDataIGodzina[3] = (byte)DateTime.Now.Month;
                    this.AktualnaDataIGodzina[4] = (byte)(DateTime.Now.Year - 2000);

                    if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.AktualnaGodzina, this.AktualnaDataIGodzina)) != RezultatFunkcji.Sukces)
                        return odpowiedz;

                    return RezultatFunkcji.Sukces;
                }
            } 
        }

        /// <summary>
        /// Funkcja odczytująca nastawy
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji OdczytajNastawy(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz;
            // This buffer is replaced by each out argument below, so its initial size does not
            // matter.
            byte[] bufor = new byte[1];

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;

            else if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstroFlag, 1, out bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else
            {
                // Flag value 0x01 selects Astro and any other value selects Godzinowy.
                // SprawdzTrybKontrolera instead maps values other than 0 and 1 to Astro. The
                // result overwrites Tryb, which also controls what ZapiszNastawy writes next.
                if (bufor[0] == 0x01)
                    this.Tryb = TrybKalendarza.Astro;
                else
                    this.Tryb = TrybKalendarza.Godzinowy;

                // Mirrors the write layout: 8 blocks for the hourly plan, 4 for the astronomical
                // one. The plan for the other mode keeps whatever it held in memory.
                if (this.Tryb == TrybKalendarza.Godzinowy)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        //Plany odczytywane są po 24 bajty
                        if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstro + (i * 24), 24, out bufor)) != RezultatFunkcji.Sukces)
                            return odpowiedz;
                        // If a read fails part-way, the blocks already copied stay in the plan.
                        // Settings read earlier in this method also stay updated, while later ones
                        // keep their old values.
                        Array.Copy(bufor, 0, this.PlanGodzinowy, (i * 24), 24);
                    }
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstro + (i * 24), 24, out bufor)) != RezultatFunkcji.Sukces)
                            return odpowiedz;
                        Array.Copy(bufor, 0, this.PlanAstro, (i * 24), 24);
                    }
                }

                if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DzienWolnyUstawowo_LSB, 2, out bufor)) != RezultatFunkcji.Sukces)
                    return odpowiedz;
                else
                {
                    // The returned buffers are stored as they are, so each array's length is set
                    // by the read count here: 2, 28, 6 and 4 bytes.
                    this.DniWolneUstawowo = bufor;  //2 bajty

                    if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DzienWolnyUzytkownika_0_LSB, 28, out bufor)) != RezultatFunkcji.Sukces)
                        return odpowiedz;
                    else
                    {
                        this.DniWolneUzytkownika = bufor;   //28 bajtów

                        if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.KonfiguracjaPrzekaznika_1, 6, out bufor)) != RezultatFunkcji.Sukces)
                            return odpowiedz;
                        else
                        {

                            // Reverses the +1 shift applied by ZapiszNastawy, so a device value of
                            // 1 becomes local 0. A device value of 0 would wrap to 255. Bytes 4
                            // and 5 are kept as read.
                            for (int i = 0; i < 4; i++)
                                bufor[i]--;                                 //Zmniejszamy wszystkie konfiguracje przekaznikow o 1, bo nie identyfikujemy stanu 0 (beznapieciowy), tylko dzięki temu wszystkie dziala

                            this.KonfiguracjaOdbiornika = bufor;    //6 bajtów

                            // The coordinates are four bytes read starting at the
                            // DlugoscGeograficzna_Stopnie register. They are only read here;
                            // ZapiszNastawy does not write them.
                            if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.DlugoscGeograficzna_Stopnie, 4, out bufor)) != RezultatFunkcji.Sukces)
                                return odpowiedz;
                            else
                            {
                                this.WspolrzedneGPS = bufor;    //4 bajtów

                                return RezultatFunkcji.Sukces;  //Odczyt przebiegł pomyslnie
                            }
                        }
                    }
                } 
            } 
        }

        /// <summary>
        /// Funkcja Odczytuje tryb pracy
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        /// <param name="trybPracy">param</param>
        public RezultatFunkcji SprawdzTrybKontrolera(HumanInterfaceDevice myDevice, out TrybKalendarza trybPracy)
        {
            RezultatFunkcji odpowiedz;
            byte[] bufor = new byte[1];
            // Astro is preset so the out value is defined even when the PIN check or the read
            // fails.
            trybPracy = TrybKalendarza.Astro;

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            else if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.PlanGodzAstroFlag, 1, out bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else
            {
                // 0 maps to Godzinowy, while 1 and every other value map to Astro. Unlike
                // OdczytajNastawy, this does not change Tryb.
                switch (bufor[0])
                {
                    case 0:
                        trybPracy = TrybKalendarza.Godzinowy;
                        break;
                    case 1:
                        trybPracy = TrybKalendarza.Astro;
                        break;
                    default:
                        trybPracy = TrybKalendarza.Astro;
                        break;
                }
                return RezultatFunkcji.Sukces;
            }
        }

        /// <summary>
        /// Funkcja Odczytuje godzinę kontrolera oraz status GPS
        /// </summary>
        /// <param name="myDevice">Urządzenie</param>
        public RezultatFunkcji OdczytajDateIStatusGPS(HumanInterfaceDevice myDevice, out int godzina, out int minuta, out int dzien, out int miesiac, out int rok, out bool statusGPS)
        {
            RezultatFunkcji odpowiedz;
            byte[] bufor = new byte[1];

            // All outputs are zeroed first, so callers get defined values even on ZlyPIN or a
            // read error.
            godzina = 0;
            minuta = 0;
            dzien = 0;
            miesiac = 0;
            rok = 0;
            statusGPS = false;

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            else if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.AktualnaGodzina, 6, out bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else
            {
                // The first five bytes follow the layout ZapiszNastawy writes: hour, minute, day,
                // month and year offset. The sixth byte is the GPS status, true only for 0x01. A
                // stored year byte of 25, for example, comes back as 2025.
                godzina = bufor[0];
                minuta = bufor[1];
                dzien = bufor[2];
                miesiac = bufor[3];
                rok = bufor[4] + 2000;
                statusGPS = bufor[5] == 0x01 ? true : false;
                return RezultatFunkcji.Sukces;
            }
        }

        /// <summary>
        /// Funkcja odczytująca liczbę wgranych pilotów
        /// </summary>
        /// <param name="myDevice">Wskaźnik na urządzenie</param>
        public RezultatFunkcji OdczytajLiczbeWgranychPilotow(HumanInterfaceDevice myDevice, out int liczbaPilotow)
        {
            RezultatFunkcji odpowiedz;
            byte[] bufor = new byte[1];
            // The count is a single byte, so it ranges from 0 to 255, and it is 0 after any
            // failure. The LiczbaZarejestrowanychPilotow property is not updated here.
            liczbaPilotow = 0;

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            else if ((odpowiedz = FunkcjeUrzadzenia.Odczytaj(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.LiczbaZarejestrowanychPilotow, 1, out bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else
            {
                liczbaPilotow = bufor[0];
                return RezultatFunkcji.Sukces;
            }
        }

        /// <summary>
        /// Funkcja wgrywania pilota
        /// </summary>
        /// <param name="myDevice">Wskaźnik na urządzenie</param>
        public RezultatFunkcji WgrajPilota(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz;
            // Pilot operations are command bytes written to RejestrKontroliPilotow: 0x01 here,
            // 0x02 in UsunPilota and 0x04 in UsunWszystkiePiloty. Sukces means only that the write
            // was accepted.
            byte[] bufor = { 0x01 };

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            else if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.RejestrKontroliPilotow, bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            
            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// Funkcja usuwania pilota
        /// </summary>
        /// <param name="myDevice">Wskaźnik na urządzenie</param>
        public RezultatFunkcji UsunPilota(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz;
            // Same sequence as WgrajPilota with command 0x02. Which pilot is removed is not chosen
            // by anything sent here.
            byte[] bufor = { 0x02 };

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            else if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.RejestrKontroliPilotow, bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;

            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// Funkcja usuwania wszystkich pilotów
        /// </summary>
        /// <param name="myDevice">Wskaźnik na urządzenie</param>
        public RezultatFunkcji UsunWszystkiePiloty(HumanInterfaceDevice myDevice)
        {
            RezultatFunkcji odpowiedz;
            // Same sequence with command 0x04. No confirmation step is taken before the command is
            // sent.
            byte[] bufor = { 0x04 };

            if (!this.SprawdzPin(myDevice))
                return RezultatFunkcji.ZlyPIN;
            else if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.RejestrKontroliPilotow, bufor)) != RezultatFunkcji.Sukces)
                return odpowiedz;

            return RezultatFunkcji.Sukces;
        }

        /// <summary>
        /// Funkcja włączająca szyfrowanie transmisji
        /// </summary>
        /// <param name="myDevice">Wskaźnik na urządzenie</param>
        /// <param name="seed">Ziarno szyfrowania</param>
        public RezultatFunkcji WlaczSzyfrowanie(HumanInterfaceDevice myDevice, byte[] seed)
        {
            // The order matters. The seed is first written to the controller's SzyfrowanieSeed_1
            // register over the link as it stands. Only then is encryption switched on in the box
            // with the same seed. If the controller write fails, the box is left unchanged. No PIN
            // step precedes this write, and the seed length is not checked.
            RezultatFunkcji odpowiedz;

            if ((odpowiedz = FunkcjeUrzadzenia.Zapisz(myDevice, Urzadzenie.KlasaByte, this.IdByte, (int)RejestryKontroleraKalendarz.SzyfrowanieSeed_1, seed)) != RezultatFunkcji.Sukces)
                return odpowiedz;
            else
                return UstawieniaPuszki.WlaczSzyfrowanieTransmisji(myDevice, seed);
        }

        /// <summary>
        /// Funkcja wyłączająca szyfrowanie transmisji
        /// </summary>
        /// <param name="myDevice">Wskaźnik na urządzenie</param>
        public RezultatFunkcji WylaczSzyfrowanie(HumanInterfaceDevice myDevice)
        {
            // Only the box side is switched off; nothing is sent to the controller here.
            return UstawieniaPuszki.WylaczSzyfrowanieTransmisji(myDevice);
        }

        #endregion
        #region SearchingTimeOut
        /// <summary>
        /// Timeout do wyszukiwania kontrolera pilotem
        /// </summary>
        public static ushort SearchingTimeOutWybudzanie_ms = 150;
        /// <summary>
        /// Timeout do oczekiwania na odpowiedź od pilota
        /// </summary>
        public static ushort SearchingTimeOutAnswer_ms = 6;

        #endregion

        #region WritingTimeOut
        /// <summary>
        /// Timeout do zapisu
        /// </summary>
        public static ushort WritingTimeOut_ms = 200;
        #endregion

        #region ReadingTimeOut
        /// <summary>
        /// Timeout do odczytu
        /// </summary>
        public static ushort ReadingTimeOut_ms = 200;
        #endregion

        #region Konfiguracja_Systemu_Serwisowe

        /// <summary>
        /// Tryb ustawień radia w trybie serwisowym.
        /// </summary>
        public static UstawienieRejestru[] konfiguracjaRadiaSerwisowa = { new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OPMODE,            Wartosc = 0x01 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_BITRATEMSB,        Wartosc = 0x02 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_BITRATELSB,        Wartosc = 0x80 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FDEVMSB,           Wartosc = 0x03 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FDEVLSB,           Wartosc = 0x33 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFMSB,            Wartosc = 0x6c },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFMID,            Wartosc = 0x40 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FRFLSB,            Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACONFIG,          Wartosc = 0xff },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PARAMP,            Wartosc = 0x19 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OCP,               Wartosc = 0x0B },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_LNA,               Wartosc = 0x20 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RXCONFIG,          Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RSSICONFIG,        Wartosc = 0x02 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RSSICOLLISION,     Wartosc = 0x0a },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RSSITHRESH,        Wartosc = 0x6c },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RXBW,              Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_AFCBW,             Wartosc = 0x0b },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OOKPEAK,           Wartosc = 0x28 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OOKFIX,            Wartosc = 0x0c },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OOKAVG,            Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_AFCFEI,            Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEDETECT,    Wartosc = 0x40 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RXTIMEOUT1,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RXTIMEOUT2,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_RXDELAY,           Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_OSC,               Wartosc = 0x05 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PREAMBLEMSB,       Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PREAMBLELSB,       Wartosc = 0x03 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCCONFIG,        Wartosc = 0x93 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE1,        Wartosc = 0x33 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE2,        Wartosc = 0x81 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE3,        Wartosc = 0x7E },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE4,        Wartosc = 0x96 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE5,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE6,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE7,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SYNCVALUE8,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG1,     Wartosc = 0xd0 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PACKETCONFIG2,     Wartosc = 0x40 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PAYLOADLENGTH,     Wartosc = 0x42 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_NODEADRS,          Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_BROADCASTADRS,     Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_FIFOTHRESH,        Wartosc = 0x8f },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SEQCONFIG1,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_SEQCONFIG2,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_TIMERRESOL,        Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_TIMER1COEF,        Wartosc = 0xf5 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_TIMER2COEF,        Wartosc = 0x20 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_IMAGECAL,          Wartosc = 0x02 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_LOWBAT,            Wartosc = 0x02 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_DIOMAPPING1,       Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_DIOMAPPING2,       Wartosc = 0x00 },
                                                                            new UstawienieRejestru { Adres = RejestryRadia_FSK_OOK.REG_PADAC,             Wartosc = 0x87 }
                                                                            };
        #endregion
    }
}
