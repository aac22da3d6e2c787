/*
 * Holds one Brama's settings: four StanPrzekaznika slots, two integer timers T1 and T2, weekly
 * plans, fourteen holiday flags, fourteen user days and two display-name lines. Names change only
 * through the NazwaLinia* setters. Each setter accepts a value of at most 14 characters whose
 * summed per-character width from GetStringPxLenght stays below 127, and keeps a matching length
 * field. NazwaDlaPilota reads that length and width to pack a line into a 16-byte record for
 * NazwaDlaPilotaLiniaPierwsza and NazwaDlaPilotaLiniaDruga. Relay states can also be parsed from
 * text or integers, and unrecognised input falls back to TDJO.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WspolneKlasy;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// The constructor creates every array entry and plan object, so none of the reference fields
    /// start out null.
    /// </summary>
    class Brama
    {
        /// <summary>
        /// GetStanPrzekaznikaFromInteger maps 0 through 7 in this declaration order, so each
        /// state's integer form equals its enum ordinal.
        /// </summary>
        public enum StanPrzekaznika { TDJO, TDJZ, POOTW1s, POOTW2s, POZAM1s, POZAM2s, T1, T2 };
        /// <summary>
        /// The constructor starts all four slots at TDJO, and each is set independently after that.
        /// </summary>
        public StanPrzekaznika Przekaznik_1;
        public StanPrzekaznika Przekaznik_2;
        public StanPrzekaznika Przekaznik_3;
        public StanPrzekaznika Przekaznik_4;

        /// <summary>
        /// T1 and T2 start at 0, and nothing in this class limits their range.
        /// </summary>
        public int T1 { get; set; }
        public int T2 { get; set; }

        /// <summary>
        /// The stored first-line name changes only through the NazwaLiniaPierwsza setter, which
        /// also keeps dlugoscNazwyLiniaPierwsza equal to its length.
        /// </summary>
        private string nazwaLiniaPierwsza;
        private string nazwaLiniaDruga;

        /// <summary>
        /// These are cached character counts. NazwaDlaPilota uses them as the number of codes to
        /// write, so each must match the Length of its name.
        /// </summary>
        private int dlugoscNazwyLiniaPierwsza;
        private int dlugoscNazwyLiniaDruga;

        /// <summary>
        /// The property is static, so one value is shared by every Brama instance instead of being
        /// held per object.
        /// </summary>
        public static int SelectedIndex { get; set; }

        public PlanTygodniowy Plan;
        public PlanTygodniowyAstro PlanAstro;
        /// <summary>
        /// There are fourteen flags, the same count as the identifiers 0–13 that
        /// DzienUstawowoWolny.UstawDzien handles, and all start false.
        /// </summary>
        public bool[] DzienUstawowoWolny = new bool[14];
        /// <summary>
        /// There are fourteen user-day slots, and the constructor loop below fills each with a
        /// fresh DzienUzytkownikaInfo.
        /// </summary>
        public DzienUzytkownikaInfo[] DzienUzytkownika = new DzienUzytkownikaInfo[14];

        public Brama()
        {
            // The default first line has 6 characters and a width of 9+9+10+11+10+9 = 58 by
            // GetStringPxLenght (the space takes the default 9), so it already meets the setter
            // limits.
            nazwaLiniaPierwsza = "Brama ";
            nazwaLiniaDruga = "";

            // The fields are assigned directly here, bypassing the validating setters, so the
            // lengths must be set by hand to keep NazwaDlaPilota correct.
            dlugoscNazwyLiniaPierwsza = nazwaLiniaPierwsza.Length;
            dlugoscNazwyLiniaDruga = 0;

            // Filling every slot lets later code read DzienUzytkownika[i] for i in 0–13 without
            // null checks.
            for (int i = 0; i < 14; i++)
                DzienUzytkownika[i] = new DzienUzytkownikaInfo();

            Plan = new PlanTygodniowy();
            PlanAstro = new PlanTygodniowyAstro();

            Przekaznik_1 = StanPrzekaznika.TDJO;
            Przekaznik_2 = StanPrzekaznika.TDJO;
            Przekaznik_3 = StanPrzekaznika.TDJO;
            Przekaznik_4 = StanPrzekaznika.TDJO;

            T1 = 0;
            T2 = 0;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "tdjo" or " TDJO" reaches the default. A null
        /// string also matches no case and returns TDJO.
        /// </summary>
        public static StanPrzekaznika GetStanPrzekaznikaFromString(string stanPrzekaznika)
        {
            switch (stanPrzekaznika)
            {
                case "TDJO": return StanPrzekaznika.TDJO;
                case "TDJZ": return StanPrzekaznika.TDJZ;
                case "POOTW1s": return StanPrzekaznika.POOTW1s;
                case "POOTW2s": return StanPrzekaznika.POOTW2s;
                case "POZAM1s": return StanPrzekaznika.POZAM1s;
                case "POZAM2s": return StanPrzekaznika.POZAM2s;
                case "T1": return StanPrzekaznika.T1;
                case "T2": return StanPrzekaznika.T2;
                default: return StanPrzekaznika.TDJO;
            }
        }
        /// <summary>
        /// Values 0–7 map in declaration order. Any other value, such as 8 or -1, returns TDJO
        /// instead of throwing.
        /// </summary>
        public static StanPrzekaznika GetStanPrzekaznikaFromInteger(int stanPrzekaznika)
        {
            switch (stanPrzekaznika)
            {
                case 0: return StanPrzekaznika.TDJO;
                case 1: return StanPrzekaznika.TDJZ;
                case 2: return StanPrzekaznika.POOTW1s;
                case 3: return StanPrzekaznika.POOTW2s;
                case 4: return StanPrzekaznika.POZAM1s;
                case 5: return StanPrzekaznika.POZAM2s;
                case 6: return StanPrzekaznika.T1;
                case 7: return StanPrzekaznika.T2;
                default: return StanPrzekaznika.TDJO;
            }
        }

        public string NazwaLiniaPierwsza
        {
            get { return nazwaLiniaPierwsza; }
            // Too-long input never throws. The setter shows a message box and keeps the previous
            // name and length, so a caller must read the property back to learn whether the value
            // was taken.
            set
            {
                // A null value throws a NullReferenceException here, because GetStringPxLenght
                // reads s.Length.
                int szerokosc = GetStringPxLenght(value);

                // "Brama Wschodnia" has 15 characters and fails the length test alone.
                // "WWWWWWWWWW" has only 10 characters but is 10 × 13 = 130 wide, so it fails the
                // width test. Together the limits keep NazwaDlaPilota within 2 header bytes plus
                // 14 codes, with a width that fits in a byte.
                if ((value.Length > 14) || (szerokosc >= 127))
                    MessageBox.Show("Nazwa jest za długa", "Nazwa", MessageBoxButton.OK, MessageBoxImage.None);
                else
                {
                    nazwaLiniaPierwsza = value; 
                    dlugoscNazwyLiniaPierwsza = nazwaLiniaPierwsza.Length;
                }
            }
        }
        public string NazwaLiniaDruga
        {
            get { return nazwaLiniaDruga; }
            // The same limits and behaviour apply as for the first line. The second line starts
            // empty with length 0, which these checks would accept.
            set
            {
                int szerokosc = GetStringPxLenght(value);

                if ((value.Length > 14) || (szerokosc >= 127))
                    MessageBox.Show("Nazwa jest za długa", "Nazwa", MessageBoxButton.OK, MessageBoxImage.None);
                else
                {
                    nazwaLiniaDruga = value;
                    dlugoscNazwyLiniaDruga = nazwaLiniaDruga.Length;
                }
            }
        }

        /// <summary>
        /// The result is the sum of one table value per character. Upper and lower case count the
        /// same, and any character not listed counts 9. For example, "Ab1" gives 10 + 9 + 5 = 24.
        /// </summary>
        private static int GetStringPxLenght(string s)
        {
            int total = 0;
            int perChar = 0;

            // An empty name has width 0, which the setters accept.
            if (s.Length == 0)
                return 0;

            for (int i = 0; i < s.Length; i++)
            {
                switch (s.ElementAt(i))
                {
                    case 'ą': perChar = 10; break;
                    case 'Ą': perChar = 10; break;
                    case 'a': perChar = 10; break;
                    case 'A': perChar = 10; break;

                    case 'b': perChar = 9; break;
                    case 'B': perChar = 9; break;

                    case 'c': perChar = 10; break;
                    case 'C': perChar = 10; break;

                    case 'ć': perChar = 10; break;
                    case 'Ć': perChar = 10; break;

                    case 'd': perChar = 9; break;
                    case 'D': perChar = 9; break;

                    case 'e': perChar = 8; break;
                    case 'E': perChar = 8; break;

                    case 'ę': perChar = 8; break;
                    case 'Ę': perChar = 8; break;

                    case 'f': perChar = 8; break;
                    case 'F': perChar = 8; break;

                    case 'g': perChar = 11; break;
                    case 'G': perChar = 11; break;

                    case 'h': perChar = 9; break;
                    case 'H': perChar = 9; break;

                    case 'i': perChar = 3; break;
                    case 'I': perChar = 3; break;

                    case 'j': perChar = 7; break;
                    case 'J': perChar = 7; break;

                    case 'k': perChar = 9; break;
                    case 'K': perChar = 9; break;

                    case 'l': perChar = 7; break;
                    case 'L': perChar = 7; break;

                    case 'ł': perChar = 9; break;
                    case 'Ł': perChar = 9; break;

                    case 'm': perChar = 11; break;
                    case 'M': perChar = 11; break;

                    case 'n': perChar = 9; break;
                    case 'N': perChar = 9; break;

                    case 'ń': perChar = 9; break;
                    case 'Ń': perChar = 9; break;

                    case 'o': perChar = 11; break;
                    case 'O': perChar = 11; break;

                    case 'ó': perChar = 11; break;
                    case 'Ó': perChar = 11; break;

                    case 'p': perChar = 8; break;
                    case 'P': perChar = 8; break;

                    case 'q': perChar = 11; break;
                    case 'Q': perChar = 11; break;

                    case 'r': perChar = 9; break;
                    case 'R': perChar = 9; break;

                    case 's': perChar = 9; break;
                    case 'S': perChar = 9; break;

                    case 'ś': perChar = 9; break;
                    case 'Ś': perChar = 9; break;

                    case 't': perChar = 9; break;
                    case 'T': perChar = 9; break;

                    case 'u': perChar = 9; break;
                    case 'U': perChar = 9; break;

                    case 'v': perChar = 9; break;
                    case 'V': perChar = 9; break;

                    case 'w': perChar = 13; break;
                    case 'W': perChar = 13; break;

                    case 'x': perChar = 9; break;
                    case 'X': perChar = 9; break;

                    case 'y': perChar = 10; break;
                    case 'Y': perChar = 10; break;

                    case 'z': perChar = 9; break;
                    case 'Z': perChar = 9; break;

                    case 'ż': perChar = 9; break;
                    case 'Ż': perChar = 9; break;

                    case 'ź': perChar = 9; break;
                    case 'Ź': perChar = 9; break;

                    case '0': perChar = 8; break;
                    case '5': perChar = 8; break;

                    case '1': perChar = 5; break;
                    case '6': perChar = 8; break;

                    case '2': perChar = 8; break;
                    case '7': perChar = 8; break;

                    case '3': perChar = 8; break;
                    case '8': perChar = 8; break;

                    case '4': perChar = 8; break;
                    case '9': perChar = 8; break;

                    case '|': perChar = 2; break;
                    case '>': perChar = 9; break;
                    case '<': perChar = 9; break;
                    case ':': perChar = 3; break;
                    case '.': perChar = 2; break;
                    case '-': perChar = 5; break;
                    case '+': perChar = 8; break;
                    case '!': perChar = 2; break;

                    // Characters outside the table fall back to this width, for example a space or
                    // '?'.
                    default: perChar = 9; break;
                }

                // Every path through the switch assigns perChar, so no value from the previous
                // character carries over.
                total += perChar;
            }

            return total;
        }

        /// <summary>
        /// Each call builds and returns a new 16-byte array for the first line.
        /// </summary>
        public byte[] NazwaDlaPilotaLiniaPierwsza()
        {
            return NazwaDlaPilota(1);
        }
        public byte[] NazwaDlaPilotaLiniaDruga()
        {
            return NazwaDlaPilota(2);
        }

        /// <summary>
        /// Byte 0 holds the character count and byte 1 the summed width, then one code per
        /// character starts at byte 2, and trailing bytes stay 0. For example, "Brama " packs to 6,
        /// 58, 33, 19, 1, 82, 1, 164 followed by eight zeros.
        /// </summary>
        private byte[] NazwaDlaPilota(byte linia)
        {
            byte[] wynik = new byte[16];

            byte symbolByte;
            char symbolChar;
            string nazwa;


            if (linia == 1)
            {
                // These byte casts rely on the setter limits, which allow at most 14 characters
                // and a width of at most 126.
                wynik[0] = (byte)dlugoscNazwyLiniaPierwsza;
                wynik[1] = (byte)GetStringPxLenght(nazwaLiniaPierwsza);
                nazwa = nazwaLiniaPierwsza;
            }
            else if (linia == 2)
            {
                wynik[0] = (byte)dlugoscNazwyLiniaDruga;
                wynik[1] = (byte)GetStringPxLenght(nazwaLiniaDruga);
                nazwa = nazwaLiniaDruga;
            }
            else
                return wynik;

            // The loop runs to the stored length, not nazwa.Length, so the two must agree. With 14
            // characters the last write is wynik[15], the final slot.
            for (int i = 0; i < wynik[0]; i++)
            {
                symbolChar = nazwa.ElementAt(i);

                // Upper and lower case get the same code, so case is lost in the packed name.
                switch (symbolChar.ToString())
                {
                    case "ą": symbolByte = 17; break;
                    case "Ą": symbolByte = 17; break;

                    case "a": symbolByte = 1; break;
                    case "A": symbolByte = 1; break;

                    case "b": symbolByte = 33; break;
                    case "B": symbolByte = 33; break;

                    case "c": symbolByte = 49; break;
                    case "C": symbolByte = 49; break;

                    case "ć": symbolByte = 65; break;
                    case "Ć": symbolByte = 65; break;

                    case "d": symbolByte = 81; break;
                    case "D": symbolByte = 81; break;

                    case "e": symbolByte = 97; break;
                    case "E": symbolByte = 97; break;

                    case "ę": symbolByte = 113; break;
                    case "Ę": symbolByte = 113; break;

                    case "f": symbolByte = 129; break;
                    case "F": symbolByte = 129; break;

                    case "g": symbolByte = 145; break;
                    case "G": symbolByte = 145; break;

                    case "h": symbolByte = 161; break;
                    case "H": symbolByte = 161; break;

                    case "i": symbolByte = 2; break;
                    case "I": symbolByte = 2; break;

                    case "j": symbolByte = 18; break;
                    case "J": symbolByte = 18; break;

                    case "k": symbolByte = 34; break;
                    case "K": symbolByte = 34; break;

                    case "l": symbolByte = 50; break;
                    case "L": symbolByte = 50; break;

                    case "ł": symbolByte = 66; break;
                    case "Ł": symbolByte = 66; break;

                    case "m": symbolByte = 82; break;
                    case "M": symbolByte = 82; break;

                    case "n": symbolByte = 98; break;
                    case "N": symbolByte = 98; break;

                    case "ń": symbolByte = 114; break;
                    case "Ń": symbolByte = 114; break;

                    case "o": symbolByte = 130; break;
                    case "O": symbolByte = 130; break;

                    case "ó": symbolByte = 146; break;
                    case "Ó": symbolByte = 146; break;

                    case "p": symbolByte = 162; break;
                    case "P": symbolByte = 162; break;

                    case "q": symbolByte = 3; break;
                    case "Q": symbolByte = 3; break;

                    case "r": symbolByte = 19; break;
                    case "R": symbolByte = 19; break;

                    case "s": symbolByte = 35; break;
                    case "S": symbolByte = 35; break;

                    case "ś": symbolByte = 51; break;
                    case "Ś": symbolByte = 51; break;

                    case "t": symbolByte = 67; break;
                    case "T": symbolByte = 67; break;

                    case "u": symbolByte = 83; break;
                    case "U": symbolByte = 83; break;

                    case "v": symbolByte = 115; break;
                    case "V": symbolByte = 115; break;

                    case "w": symbolByte = 99; break;
                    case "W": symbolByte = 99; break;

                    case "x": symbolByte = 131; break;
                    case "X": symbolByte = 131; break;

                    case "y": symbolByte = 147; break;
                    case "Y": symbolByte = 147; break;

                    case "z": symbolByte = 163; break;
                    case "Z": symbolByte = 163; break;

                    case "ż": symbolByte = 4; break;
                    case "Ż": symbolByte = 4; break;

                    case "ź": symbolByte = 20; break;
                    case "Ź": symbolByte = 20; break;

                    case "0": symbolByte = 16; break;
                    case "5": symbolByte = 96; break;

                    case "1": symbolByte = 32; break;
                    case "6": symbolByte = 112; break;

                    case "2": symbolByte = 48; break;
                    case "7": symbolByte = 128; break;

                    case "3": symbolByte = 64; break;
                    case "8": symbolByte = 144; break;

                    case "4": symbolByte = 80; break;
                    case "9": symbolByte = 160; break;

                    case "|": symbolByte = 132; break;
                    case ">": symbolByte = 148; break;
                    case "<": symbolByte = 116; break;
                    case ":": symbolByte = 84; break;
                    case ".": symbolByte = 36; break;
                    case "-": symbolByte = 68; break;
                    case "+": symbolByte = 52; break;
                    case "!": symbolByte = 100; break;

                    // Any character outside the table, such as a space, gets this code.
                    default: symbolByte = 164; break;
                }

                // The offset of 2 skips the count and width header bytes.
                wynik[i + 2] = symbolByte;
            }

            return wynik;
        }
    }
}
