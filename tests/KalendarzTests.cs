using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;
using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;
using ObslugaUrzadzenia;
using KonfiguratorKalendarza.Models;
using KonfiguracjaKalendarza.Models;

namespace Testy
{
    public class KalendarzTests : TestyZPuszka
    {
        /// <summary>
        /// ID of the controller that the single-device tests address. The search test expects it
        /// together with 2B-3C-4D-6F.
        /// </summary>
        private static readonly byte[] KalendarzHala = { 0x2B, 0x3C, 0x4D, 0x5E };

        private static Urzadzenie Sterownik(string pin)
        {
            Urzadzenie sterownik = new Urzadzenie(KalendarzHala, new byte[0]);
            for (int i = 0; i < 4; i++)
                sterownik.pin[i] = (byte)(pin[i] - '0');
            return sterownik;
        }

        /// <summary>
        /// Kolejnosc krokow jak w operacjach radiowych MainWindow (MainWindow.PrzyciskiKonfiguracyjne.cs, MainWindow.OperacjeNaSterowniku.cs).
        /// </summary>
        private static RezultatFunkcji Operacja(Urzadzenie sterownik, Func<HumanInterfaceDevice, RezultatFunkcji> operacja)
        {
            // Unlike the strip, the box switches to ISM clocking and packet registers before the
            // wake-up. The first ZmienTimeOut applies to the wake-up, and the reading timeout is
            // set only after it.
            using (HumanInterfaceDevice puszka = new HumanInterfaceDevice(VID, PID))
            {
                Assert.True(puszka.Connect());
                RezultatFunkcji rezultat = Kolejno(
                    () => UstawieniaPuszki.ZmienRadio(puszka, RejestryPuszki.Radio.ISM_taktowanie),
                    () => UstawieniaPuszki.WylaczSzyfrowanieTransmisji(puszka),
                    () => FunkcjePuszki.UstawRejestryRadia(puszka, UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet),
                    () => UstawieniaPuszki.ZmienTimeOut(puszka, Urzadzenie.SearchingTimeOutWybudzanie_ms),
                    () => sterownik.WybudzUrzadzenie(puszka),
                    () => FunkcjePuszki.UstawRejestryRadia(puszka, Urzadzenie.konfiguracjaRadiaSerwisowa),
                    () => UstawieniaPuszki.ZmienTimeOut(puszka, Urzadzenie.ReadingTimeOut_ms));
                if (rezultat != RezultatFunkcji.Sukces)
                    return rezultat;
                try
                {
                    byte[] klucz = new byte[4];
                    Random.Shared.NextBytes(klucz);
                    return Kolejno(() => sterownik.WlaczSzyfrowanie(puszka, klucz), () => operacja(puszka));
                }
                finally
                {
                    // Runs in finally, so it is tried even when WlaczSzyfrowanie or the operation
                    // fails or throws. Its result is ignored.
                    sterownik.WylaczSzyfrowanie(puszka);
                }
            }
        }

        [Fact]
        public void SzukajZnajdujeObaSterownikiZNazwamiIZadnejListwy()
        {
            PoszukiwaczUrzadzen poszukiwacz = new PoszukiwaczUrzadzen();
            ObservableCollection<Urzadzenie> znalezione = new ObservableCollection<Urzadzenie>();
            poszukiwacz.IdTransmisji = new byte[] { 0x10, 0x20, 0x30 };
            poszukiwacz.znalezioneUrzadzenia = znalezione;
            SzukajWWatku(poszukiwacz.Szukaj, () =>
            {
                lock (poszukiwacz.myLock)
                {
                    foreach (Urzadzenie u in poszukiwacz.noweUrzadzenia)
                        if (znalezione.FirstOrDefault(x => x.ID == u.ID) == null)
                            znalezione.Add(u);
                }
            });

            Assert.True(poszukiwacz.FlagaZakonczeniaDzialaniaSafe);
            Assert.Equal(new[] { "2B-3C-4D-5E Kalendarz hala", "2B-3C-4D-6F Kalendarz parking" }, znalezione.Select(u => u.ID + " " + u.Nazwa).OrderBy(s => s));
            Assert.All(znalezione, u => Assert.Equal(u.Nazwa, u.NazwaNowa));
        }

        [Fact]
        public void ZapisaneNastawyWracajaPrzyOdczycie()
        {
            Urzadzenie sterownik = Sterownik("1234");
            for (int i = 0; i < sterownik.PlanGodzinowy.Length; i++)
                sterownik.PlanGodzinowy[i] = (byte)(i * 7);
            for (int i = 0; i < sterownik.PlanAstro.Length; i++)
                sterownik.PlanAstro[i] = (byte)(i * 5 + 1);
            sterownik.DniWolneUstawowo = new byte[] { 0x05, 0x21 };
            sterownik.DniWolneUzytkownika[0] = 0x31;
            sterownik.DniWolneUzytkownika[20] = 0x12;
            sterownik.KonfiguracjaOdbiornika = new byte[] { 0, 7, 3, 5, 10, 20 };

            // Wszystkie 28 bajtow dni uzytkownika sa nadpisywane, takze stare dane na koncu.
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, p => FunkcjeUrzadzenia.Zapisz(p, Urzadzenie.KlasaByte, KalendarzHala, 0xF3, Enumerable.Repeat((byte)0x77, 28).ToArray())));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.ZapiszNastawy));
            Urzadzenie odczytany = Sterownik("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytany, odczytany.OdczytajNastawy));
            // Tryb is not set before this save, yet Godzinowy is expected back.
            Assert.Equal(TrybKalendarza.Godzinowy, odczytany.Tryb);
            Assert.Equal(sterownik.PlanGodzinowy, odczytany.PlanGodzinowy);
            Assert.Equal(sterownik.DniWolneUstawowo, odczytany.DniWolneUstawowo);
            Assert.Equal(sterownik.DniWolneUzytkownika, odczytany.DniWolneUzytkownika);
            Assert.Equal(sterownik.KonfiguracjaOdbiornika, odczytany.KonfiguracjaOdbiornika);

            // Sterownik trzyma przekazniki o 1 wieksze: stanu 0 nie rozpoznaje.
            byte[] przekazniki = null;
            // Only the first four bytes are read back here. Of {0, 7, 3, 5} the controller holds
            // {1, 8, 4, 6}.
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytany, p => FunkcjeUrzadzenia.Odczytaj(p, Urzadzenie.KlasaByte, KalendarzHala, 0x111, 4, out przekazniki)));
            Assert.Equal(new byte[] { 1, 8, 4, 6 }, przekazniki);

            // PlanAstro is compared only after a save in Astro mode. The first save checks only
            // PlanGodzinowy.
            sterownik.Tryb = TrybKalendarza.Astro;
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.ZapiszNastawy));
            // A fresh object, so the values come from the controller and not from the earlier
            // read.
            odczytany = Sterownik("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytany, odczytany.OdczytajNastawy));
            Assert.Equal(TrybKalendarza.Astro, odczytany.Tryb);
            Assert.Equal(sterownik.PlanAstro, odczytany.PlanAstro);
        }

        [Fact]
        public void ZlyPINNicNieZapisuje()
        {
            Urzadzenie zly = Sterownik("4321");
            zly.PlanGodzinowy[0] = 0x55;
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zly, zly.SprawdzPin2));
            // With the wrong PIN, the 0x55 in PlanGodzinowy[0] must not arrive. The read with
            // "1234" below expects every byte to be 0.
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zly, zly.ZapiszNastawy));

            Urzadzenie odczytany = Sterownik("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytany, odczytany.OdczytajNastawy));
            Assert.All(odczytany.PlanGodzinowy, b => Assert.Equal(0, b));
        }

        [Fact]
        public void NowyPINZastepujeStary()
        {
            Urzadzenie sterownik = Sterownik("1234");
            sterownik.nowyPin = new byte[] { 9, 8, 7, 6 };
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.UstawzPin));

            // "9876" is nowyPin {9, 8, 7, 6}. Both the acceptance of the new PIN and the refusal
            // of the old one are checked.
            Urzadzenie nowy = Sterownik("9876");
            Urzadzenie stary = Sterownik("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(nowy, nowy.SprawdzPin2));
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(stary, stary.SprawdzPin2));
        }

        [Fact]
        public void PilotyDodaneIUsunieteZmieniajaLiczbePilotow()
        {
            Urzadzenie sterownik = Sterownik("1234");
            int liczba = -1;
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.WgrajPilota));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.WgrajPilota));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.UsunPilota));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, p => sterownik.OdczytajLiczbeWgranychPilotow(p, out liczba)));
            // Add, add, remove gives 2 - 1 = 1.
            Assert.Equal(1, liczba);

            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.WgrajPilota));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.UsunWszystkiePiloty));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, p => sterownik.OdczytajLiczbeWgranychPilotow(p, out liczba)));
            // One more add gives 2, and removing all gives 0.
            Assert.Equal(0, liczba);
        }

        [Fact]
        public void ZegarSterownikaToZegarUstawionyPrzyZapisieNastaw()
        {
            Urzadzenie sterownik = Sterownik("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, sterownik.ZapiszNastawy));

            int godzina = 0, minuta = 0, dzien = 0, miesiac = 0, rok = 0;
            bool statusGPS;
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(sterownik, p => sterownik.OdczytajDateIStatusGPS(p, out godzina, out minuta, out dzien, out miesiac, out rok, out statusGPS)));
            // The clock is compared as hour, minute, day, month and year minus 2000, so year 2026
            // is stored as 26.
            Assert.Equal(sterownik.AktualnaDataIGodzina, new[] { godzina, minuta, dzien, miesiac, rok - 2000 }.Select(x => (byte)x));
            Assert.Equal(DateTime.Now.Year, rok);
        }

        [Fact]
        public void PobudzUrzadzenieOdpowiadaTylkoDlaObecnegoSterownika()
        {
            Odpytywacz odpytywacz = new Odpytywacz();
            Assert.True(odpytywacz.PobudzUrzadzenie(Sterownik("1234")));
            // Differs from KalendarzHala only in its last byte (00 instead of 5E).
            Assert.False(odpytywacz.PobudzUrzadzenie(new Urzadzenie(new byte[] { 0x2B, 0x3C, 0x4D, 0x00 }, new byte[0])));
        }

        [Fact]
        public void KrotkiOpisLiczyUstawioneDni()
        {
            Urzadzenie sterownik = Sterownik("1234");
            // Liczy sie tylko 14 dni ustawowych (bity 0-13) i 14 pierwszych dni uzytkownika.
            sterownik.DniWolneUstawowo = new byte[] { 0x05, 0xE1 };
            sterownik.DniWolneUzytkownika[0] = 0x11;
            sterownik.DniWolneUzytkownika[5] = 0x01;
            sterownik.DniWolneUzytkownika[13] = 0xFF;
            sterownik.DniWolneUzytkownika[14] = 0x01;
            // Statutory days count 4. 0x05 in byte 0 sets bits 0 and 2. 0xE1 in byte 1 sets bits
            // 8, 13, 14 and 15, and only 8 and 13 fall within bits 0-13. User days count 3: bytes
            // 0, 5 and 13, where 0xFF counts once like 0x01. Byte 14 is past the first 14.
            sterownik.KonfiguracjaOdbiornika[0] = 1;

            string opis = sterownik.GetShortDescription(false);
            Assert.Contains("PK1: TDJZ,", opis);
            // Contains matches exactly, so the double space before the number is part of the
            // expected text.
            Assert.Contains("Liczba dni wolnych użytkownika:  3", opis);
            Assert.Contains("Liczba dni ustawowo wolnych:  4", opis);
        }
    }
}
