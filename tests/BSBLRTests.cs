using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;
using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;
using ObslugaUrzadzenia;
using KonfiguratorBSBLR.Models;

namespace Testy
{
    public class BSBLRTests : TestyZPuszka
    {
        /// <summary>
        /// ID of the strip that the single-device tests address. The search test expects it
        /// together with a second strip, 1A-2B-3C-5E.
        /// </summary>
        private static readonly byte[] ListwaBrama = { 0x1A, 0x2B, 0x3C, 0x4D };

        /// <summary>
        /// Each character minus '0' gives one digit, so "1234" becomes {1, 2, 3, 4}. Only the first
        /// four characters are read, and a shorter string throws IndexOutOfRangeException.
        /// </summary>
        private static Urzadzenie Listwa(string pin)
        {
            Urzadzenie listwa = new Urzadzenie(ListwaBrama, new byte[0]);
            for (int i = 0; i < 4; i++)
                listwa.pin[i] = (byte)(pin[i] - '0');
            return listwa;
        }

        /// <summary>
        /// Kolejnosc krokow jak w Odpytywacz.PobudzUrzadzenie i operacjach radiowych MainWindow.
        /// </summary>
        private static RezultatFunkcji Operacja(Urzadzenie listwa, Func<HumanInterfaceDevice, RezultatFunkcji> operacja)
        {
            using (HumanInterfaceDevice puszka = new HumanInterfaceDevice(VID, PID))
            {
                Assert.True(puszka.Connect());
                RezultatFunkcji rezultat = Kolejno(
                    () => UstawieniaPuszki.WylaczSzyfrowanieTransmisji(puszka),
                    () => FunkcjePuszki.UstawRejestryRadia(puszka, Urzadzenie.konfiguracjaRadiaNormalnaPracaUrzadzenia),
                    () => listwa.WybudzUrzadzenie(puszka),
                    () => FunkcjePuszki.UstawRejestryRadia(puszka, Urzadzenie.konfiguracjaRadiaSerwisowa),
                    () => UstawieniaPuszki.ZmienTimeOut(puszka, Urzadzenie.WritingTimeOut_ms));
                if (rezultat != RezultatFunkcji.Sukces)
                    return rezultat;
                try
                {
                    // A new random key for every operation, so no test can pass only because of
                    // one fixed key.
                    byte[] klucz = new byte[4];
                    Random.Shared.NextBytes(klucz);
                    return Kolejno(() => listwa.WlaczSzyfrowanie(puszka, klucz), () => operacja(puszka));
                }
                finally
                {
                    // This sits in finally, so switching encryption off is tried even when
                    // WlaczSzyfrowanie or the operation fails or throws. Its own result is
                    // ignored.
                    listwa.WylaczSzyfrowanie(puszka);
                }
            }
        }

        private static byte OdczytajBajt(int adres)
        {
            // If Odczytaj fails, dane stays null, but the Assert throws first. So dane[0] is read
            // only after a successful read.
            byte[] dane = null;
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(Listwa("1234"), p => FunkcjeUrzadzenia.Odczytaj(p, Urzadzenie.KlasaByte, ListwaBrama, adres, 1, out dane)));
            return dane[0];
        }

        [Fact]
        public void SzukajZnajdujeObieListwyZNazwamiIZadnegoSterownika()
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
            // The list is sorted before comparing, so the order in which the strips answer does
            // not matter.
            Assert.Equal(new[] { "1A-2B-3C-4D Listwa brama", "1A-2B-3C-5E Listwa garaz" }, znalezione.Select(u => u.ID + " " + u.Nazwa).OrderBy(s => s));
            Assert.All(znalezione, u => Assert.Equal(u.Nazwa, u.NazwaNowa));
        }

        [Fact]
        public void ZapisaneNastawyWracajaPrzyOdczycie()
        {
            Urzadzenie listwa = Listwa("1234");
            listwa.AnalizaListwyA = 2;
            listwa.AnalizaListwyB = 3;
            listwa.CzestotliwoscPracyUrzadzenia = 0;
            listwa.SygnalizacjaBledow = false;
            listwa.SygnalizacjaUzyciaListwy = true;
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(listwa, listwa.ZapiszNastawy));

            Urzadzenie odczytana = Listwa("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytana, odczytana.OdczytajNastawy));
            // The values are compared boxed as objects, so their types must match too. That is why
            // the expected numbers are cast to byte: a boxed int 2 does not equal a boxed byte 2.
            Assert.Equal(new object[] { (byte)2, (byte)3, (byte)0, false, true },
                new object[] { odczytana.AnalizaListwyA, odczytana.AnalizaListwyB, odczytana.CzestotliwoscPracyUrzadzenia, odczytana.SygnalizacjaBledow, odczytana.SygnalizacjaUzyciaListwy });
        }

        [Fact]
        public void ZlyPINNicNieZmienia()
        {
            Urzadzenie zla = Listwa("0000");
            zla.AnalizaListwyA = 3;
            zla.nowyPin = new byte[] { 5, 5, 5, 5 };
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zla, zla.SprawdzPin2));
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zla, zla.ZapiszNastawy));
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zla, zla.UstawzPin));
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zla, zla.WlaczParowanie));
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(zla, zla.ResetUrzadzenia));

            // 0x33 stays 0 here, while the pairing test sees 1 and 2 there. This shows that
            // neither the bad-PIN WlaczParowanie nor ResetUrzadzenia reached the strip.
            Assert.Equal(0, OdczytajBajt(0x30));
            Assert.Equal(0, OdczytajBajt(0x33));
            // "1234" must still pass, so the bad-PIN UstawzPin with {5, 5, 5, 5} changed nothing.
            Urzadzenie stara = Listwa("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(stara, stara.SprawdzPin2));
        }

        [Fact]
        public void NowyPINZastepujeStary()
        {
            Urzadzenie listwa = Listwa("1234");
            listwa.nowyPin = new byte[] { 2, 0, 2, 6 };
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(listwa, listwa.UstawzPin));

            // "2026" is nowyPin {2, 0, 2, 6}. Both checks are needed: the new PIN must be accepted
            // and the old one refused.
            Urzadzenie nowa = Listwa("2026");
            Urzadzenie stara = Listwa("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(nowa, nowa.SprawdzPin2));
            Assert.Equal(RezultatFunkcji.ZlyPIN, Operacja(stara, stara.SprawdzPin2));
        }

        [Fact]
        public void ParowanieIResetDochodzaDoListwy()
        {
            Urzadzenie listwa = Listwa("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(listwa, listwa.WlaczParowanie));
            // Each read is its own Operacja with PIN "1234", so 0x33 is checked after each command
            // separately.
            Assert.Equal(0x01, OdczytajBajt(0x33));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(listwa, listwa.ResetUrzadzenia));
            Assert.Equal(0x02, OdczytajBajt(0x33));
        }

        [Fact]
        public void ZapisanaNazwaWracaPrzyOdczycie()
        {
            Urzadzenie listwa = Listwa("1234");
            listwa.NazwaNowa = "Wjazd od ulicy";
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(listwa, listwa.ZapiszNazwe));

            Urzadzenie odczytana = Listwa("1234");
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytana, odczytana.OdczytajNazweUrzadzenia));
            Assert.Equal("Wjazd od ulicy", odczytana.Nazwa);
            Assert.Equal("Wjazd od ulicy", odczytana.NazwaNowa);

            // Dluzsza nazwa jest przycinana do 20 znakow.
            listwa.NazwaNowa = "Wjazd od ulicy Polnej 12";
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(listwa, listwa.ZapiszNazwe));
            Assert.Equal(RezultatFunkcji.Sukces, Operacja(odczytana, odczytana.OdczytajNazweUrzadzenia));
            // "Wjazd od ulicy Polnej 12" has 24 characters, and its first 20 are "Wjazd od ulicy
            // Polne".
            Assert.Equal("Wjazd od ulicy Polne", odczytana.Nazwa);
        }

        [Fact]
        public void PobudzUrzadzenieOdpowiadaTylkoDlaObecnejListwy()
        {
            Assert.Equal(RezultatFunkcji.Sukces, Odpytywacz.PobudzUrzadzenie(Listwa("1234")));
            // This ID differs from the strip only in its last byte (00 instead of 4D). So the test
            // fails if an answer depends only on the first three bytes.
            Assert.Equal(RezultatFunkcji.BrakOdpowiedziUrzadzenia, Odpytywacz.PobudzUrzadzenie(new Urzadzenie(new byte[] { 0x1A, 0x2B, 0x3C, 0x00 }, new byte[0])));
        }
    }
}
