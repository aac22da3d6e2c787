using UrzadzenieHID;
using WspolneKlasy;
using System.Runtime.CompilerServices;
using ObslugaPuszki;
using System.Windows;
using static ObslugaPuszki.UstawieniaHCS;
using static ObslugaPuszki.UstawieniaPuszki;
using static ObslugaPuszki.RejestryPuszki;


namespace KonfiguratorKalendarza.Models
{
    public enum TrybKalendarza
    {
        Godzinowy,
        Astro
    }

    public enum RejestryKontroleraKalendarz : int
    { 
        DostepZablokowanyPinem = 0,
        NazwaASCII_0,
        NazwaASCII_1,
        NazwaASCII_2, 
        NazwaASCII_3,
        NazwaASCII_4,
        NazwaASCII_5,
        NazwaASCII_6,
        NazwaASCII_7,
        NazwaASCII_8,
        NazwaASCII_9,
        NazwaASCII_10,
        NazwaASCII_11,
        NazwaASCII_12,
        NazwaASCII_13,
        NazwaASCII_14,
        NazwaASCII_15,
        NazwaASCII_16,
        NazwaASCII_17,
        NazwaASCII_18,
        NazwaASCII_19,

        /// <summary>
        /// The two addresses hold one 16-bit value, low byte first.
        /// </summary>
        CheckPIN_LSB = 21, //(Zakres adresów 21-22) wartość na tych rejestrach to jest PIN używany do wykrywania czy kontroler jest nagrany
        CheckPIN_MSB,

        /// <summary>
        /// Four consecutive registers, 23 to 26.
        /// </summary>
        SzyfrowanieSeed_1 = 23, //(Zakres adresów 23-26) - używane w ramkach kalendarza
        SzyfrowanieSeed_2,
        SzyfrowanieSeed_3,
        SzyfrowanieSeed_4,

        /// <summary>
        /// Set explicitly because addresses 27 to 47 are not named here.
        /// </summary>
        LiczbaZarejestrowanychPilotow = 48,
        SetPIN_LSB,
        SetPIN_MSB,
        
        PlanGodzAstro =  51, 

        /// <summary>
        /// Explicit start, so all the following members count up from 243. Fourteen user days off
        /// take two registers each, 243 to 270.
        /// </summary>
        DzienWolnyUzytkownika_0_LSB = 243,
        DzienWolnyUzytkownika_0_MSB,
        DzienWolnyUzytkownika_1_LSB,
        DzienWolnyUzytkownika_1_MSB,
        DzienWolnyUzytkownika_2_LSB,
        DzienWolnyUzytkownika_2_MSB,
        DzienWolnyUzytkownika_3_LSB,
        DzienWolnyUzytkownika_3_MSB,
        DzienWolnyUzytkownika_4_LSB,
        DzienWolnyUzytkownika_4_MSB,
        DzienWolnyUzytkownika_5_LSB,
        DzienWolnyUzytkownika_5_MSB,
        DzienWolnyUzytkownika_6_LSB,
        DzienWolnyUzytkownika_6_MSB,
        DzienWolnyUzytkownika_7_LSB,
        DzienWolnyUzytkownika_7_MSB,
        DzienWolnyUzytkownika_8_LSB,
        DzienWolnyUzytkownika_8_MSB,
        DzienWolnyUzytkownika_9_LSB,
        DzienWolnyUzytkownika_9_MSB,
        DzienWolnyUzytkownika_10_LSB,
        DzienWolnyUzytkownika_10_MSB,
        DzienWolnyUzytkownika_11_LSB,
        DzienWolnyUzytkownika_11_MSB,
        DzienWolnyUzytkownika_12_LSB,
        DzienWolnyUzytkownika_12_MSB,
        DzienWolnyUzytkownika_13_LSB,           
        DzienWolnyUzytkownika_13_MSB, 
        /// <summary>
        /// Implicitly 271 and 272. Inserting a member anywhere above shifts every later address.
        /// </summary>
        DzienWolnyUstawowo_LSB,
        DzienWolnyUstawowo_MSB,
        KonfiguracjaPrzekaznika_1,
        KonfiguracjaPrzekaznika_2,
        KonfiguracjaPrzekaznika_3,
        KonfiguracjaPrzekaznika_4,

        CzasT1,
        CzasT2,

        AktualnaGodzina,
        AktualnaMinuta,
        AktualnyDzien,
        AktualnyMiesiac,
        AktualnyRok,

        DlugoscGeograficzna_Stopnie,
        DlugoscGeograficzna_Minuty,
        SzerokoscGeograficzna_Stopnie,
        SzerokoscGeograficzna_Minuty,

        /// <summary>
        /// Writing 0xAA here enables extra checking of the Astro plan in the controller.
        /// </summary>
        PlanGodzAstroFlag, //To jest flaga Kontroli planu Astro, kiedy wpisane tu 0xAA wtedy uruchamiana jest dodatkowa kontrola planu Astro -patrz do firmware kontrolera

        RejestrKontroliPilotow //Dostęp na zapis do FLASH jest zablokowany pinem. Nie używamy tego rejestru i nie modyfikujemy go. Firmware kontrolera użytkuje ten rejestr do dekodowania stanu klawiszy pilotów. Piny sa istotne tylko w trybie setupu, czyli do dostępu do ustawień kontrolera, wejść do trybu Setup używa się tego rejestru.
        
    }

}
