using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;
using ObslugaUrzadzenia;

namespace Testy
{
    public class ObslugaPuszkiTests : TestyZPuszka
    {
        private static readonly byte[] KlasaBSBLR = { 0x01, 0x00 };
        private static readonly byte[] KlasaKalendarz = { 0x02, 0x00 };
        private static readonly byte[] ListwaBrama = { 0x1A, 0x2B, 0x3C, 0x4D };
        private static readonly byte[] KalendarzHala = { 0x2B, 0x3C, 0x4D, 0x5E };

        [Fact]
        public void PuszkaJestWykrywanaDopokiJestPodlaczona()
        {
            using (HumanInterfaceDevice puszka = new HumanInterfaceDevice(VID, PID))
            {
                Assert.True(puszka.IsConnected());
                Assert.True(puszka.Connect());
                Assert.Equal("Uniwersalny Konfigurator Radiowy", puszka.ProductName);
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjePuszki.ResetujRadio(puszka));

                File.Delete(plikPuszki);

                // After the file is deleted, the handle that is already open must report that it
                // is disconnected. Its calls get BrakOdpowiedziPuszki, and a new handle cannot
                // connect.
                Assert.False(puszka.IsConnected());
                Assert.Equal(RezultatFunkcji.BrakOdpowiedziPuszki, FunkcjePuszki.ResetujRadio(puszka));
                Assert.False(new HumanInterfaceDevice(VID, PID).Connect());
            }
        }

        [Fact]
        public void ZapisanaPamiecWybudzonegoUrzadzeniaWracaPrzyOdczycie()
        {
            using (HumanInterfaceDevice puszka = new HumanInterfaceDevice(VID, PID))
            {
                Assert.True(puszka.Connect());
                byte[] dane;
                // The controller is woken first. The next test shows that a device that has not
                // been woken does not answer reads.
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.HejoChceZTobaGadac(puszka, KlasaKalendarz, KalendarzHala));
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.Odczytaj(puszka, KlasaKalendarz, KalendarzHala, 1, 20, out dane));
                // The name comes back padded with spaces to the full 20 bytes.
                Assert.Equal("Kalendarz hala".PadRight(20), Encoding.ASCII.GetString(dane));

                // Adres powyzej 0xFF: zegar sterownika.
                byte[] zegar = { 12, 30, 24, 12, 26 };
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.Zapisz(puszka, KlasaKalendarz, KalendarzHala, 0x117, zegar));
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.Odczytaj(puszka, KlasaKalendarz, KalendarzHala, 0x117, 5, out dane));
                Assert.Equal(zegar, dane);
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.OdezwijSie(puszka, KlasaKalendarz, KalendarzHala));
            }
        }

        [Fact]
        public void UrzadzenieNieWybudzoneAlboZObcymZiarnemNieOdpowiada()
        {
            using (HumanInterfaceDevice puszka = new HumanInterfaceDevice(VID, PID))
            {
                Assert.True(puszka.Connect());
                byte[] dane;
                // Nothing has been woken yet, so the read gets no answer.
                Assert.Equal(RezultatFunkcji.BrakOdpowiedziUrzadzenia, FunkcjeUrzadzenia.Odczytaj(puszka, KlasaBSBLR, ListwaBrama, 0x30, 1, out dane));

                // Wybudzenie innej klasy nie budzi listwy.
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.HejoChceZTobaGadac(puszka, KlasaKalendarz, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }));
                Assert.Equal(RezultatFunkcji.BrakOdpowiedziUrzadzenia, FunkcjeUrzadzenia.OdezwijSie(puszka, KlasaBSBLR, ListwaBrama));

                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.HejoChceZTobaGadac(puszka, KlasaBSBLR, ListwaBrama));
                byte[] ziarno = { 0x11, 0x22, 0x33, 0x44 };
                Assert.Equal(RezultatFunkcji.Sukces, UstawieniaPuszki.WlaczSzyfrowanieTransmisji(puszka, ziarno));
                // The strip is awake, but it has not been given this seed, so it stays silent once
                // the box encrypts.
                Assert.Equal(RezultatFunkcji.BrakOdpowiedziUrzadzenia, FunkcjeUrzadzenia.OdezwijSie(puszka, KlasaBSBLR, ListwaBrama));

                // Po przekazaniu ziarna jawnie urzadzenie przyjmuje pakiety szyfrowane tym ziarnem.
                Assert.Equal(RezultatFunkcji.Sukces, UstawieniaPuszki.WylaczSzyfrowanieTransmisji(puszka));
                // The seed is written in plain form to 0x17, because an encrypted packet cannot
                // reach a device that lacks the seed.
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.Zapisz(puszka, KlasaBSBLR, ListwaBrama, 0x17, ziarno));
                Assert.Equal(RezultatFunkcji.Sukces, UstawieniaPuszki.WlaczSzyfrowanieTransmisji(puszka, ziarno));
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.OdezwijSie(puszka, KlasaBSBLR, ListwaBrama));
            }
        }

        [Fact]
        public void WyszukiwanieZnajdujeKazdeUrzadzenieKlasyRazWJegoSzczelinie()
        {
            using (HumanInterfaceDevice puszka = new HumanInterfaceDevice(VID, PID))
            {
                Assert.True(puszka.Connect());
                // FF FF FF FF wakes every BSBLR strip for the search.
                Assert.Equal(RezultatFunkcji.Sukces, FunkcjeUrzadzenia.HejoChceZTobaGadac(puszka, KlasaBSBLR, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }));

                List<string> znalezione = new List<string>();
                int pusteSzczeliny = 0;
                for (int przebieg = 0; przebieg < 2; przebieg++)
                {
                    for (int szczelina = 0; szczelina < 127; szczelina++)
                    {
                        byte[] id;
                        if (FunkcjeUrzadzenia.PrzedstawSie(puszka, KlasaBSBLR, new byte[] { 0x10, 0x20, 0x30, (byte)szczelina }, out id) == RezultatFunkcji.Sukces)
                        {
                            znalezione.Add(string.Concat(id.Select(b => b.ToString("X2"))));
                            // The NACK carrying class and ID confirms the find, so that device
                            // keeps silent for the rest of this transmission id.
                            Assert.Equal(RezultatFunkcji.Sukces, FunkcjePuszki.WyslijPakietNACK(puszka, KlasaBSBLR.Concat(id).ToArray()));
                        }
                        else
                            pusteSzczeliny++;
                    }
                }

                // Znalezione i potwierdzone urzadzenia milcza w drugim przebiegu tej samej transmisji.
                Assert.Equal(new[] { "1A2B3C4D", "1A2B3C5E" }, znalezione.OrderBy(s => s));
                // There are 2 passes of 127 slots, 254 in all. The two strips answer once each in
                // the first pass and never in the second, which leaves 252 empty slots.
                Assert.Equal(2 * 127 - 2, pusteSzczeliny);
            }
        }
    }
}
