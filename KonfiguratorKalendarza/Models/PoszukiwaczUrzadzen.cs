/*
 * Searches for radio devices through the USB HID programmer, then reads the names of the listed
 * devices. Szukaj runs the whole sequence on the calling thread and pauses with Thread.Sleep, so
 * that thread is blocked until the search ends. Each round wakes all devices at one transmit power
 * and switches the radio to the service configuration. It then polls 256 addresses through
 * OdpytajWszystkieNumery, which adds every responder to noweUrzadzenia. Another thread can read
 * noweUrzadzenia under myLock, end the search early through FlagaStopuSafe, and watch
 * FlagaZakonczeniaDzialaniaSafe to learn when it has finished.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using WspolneKlasy;
using System.Linq;
using UrzadzenieHID;
using ObslugaUrzadzenia;
using ObslugaPuszki;

namespace KonfiguratorKalendarza.Models
{
    public class PoszukiwaczUrzadzen
    {
        /// <summary>
        /// Opened anew by each Szukaj call and shared with OdpytajWszystkieNumery, which sends its
        /// queries over the same connection.
        /// </summary>
        HumanInterfaceDevice myDevice;
        public ObservableCollection<Urzadzenie> znalezioneUrzadzenia;
        /// <summary>
        /// Filled during polling and cleared at the start of Szukaj, both under myLock, so readers
        /// on other threads should take that lock too.
        /// </summary>
        public ObservableCollection<Urzadzenie> noweUrzadzenia = new ObservableCollection<Urzadzenie>();

        /// <summary>
        /// Its first three bytes form the fixed part of every polled address, so it must hold at
        /// least three bytes before Szukaj runs.
        /// </summary>
        public byte[] IdTransmisji;

        /// <summary>
        /// Checked after each polled address and each round; setting it true from another thread
        /// ends the search rounds early. Szukaj sets it true when done but never clears it.
        /// </summary>
        public bool flagaStopu = false;
        /// <summary>
        /// Cleared when Szukaj starts and set true on every return path: normal end, failed
        /// connection, or ErrorHandler.
        /// </summary>
        public bool flagaZakonczeniaDzialania = false;
        /// <summary>
        /// Public so that code outside this class can lock the same object while enumerating
        /// noweUrzadzenia.
        /// </summary>
        public object myLock = new object();

        public PoszukiwaczUrzadzen()
        {
        }

        /// <summary>
        /// Counted from the static array when the instance is built, so it is 3, and later
        /// replacing OutputPower does not change it for this instance.
        /// </summary>
        private int OutputPowerCount = OutputPower.Count();
        /// <summary>
        /// Power levels are tried in this order, and the last one is also used to wake each device
        /// before its name is read.
        /// </summary>
        public static byte[] OutputPower = new byte[] { 5, 10, 15};

        public void Szukaj()
        {
            lock (myLock)
            {
                noweUrzadzenia.Clear();
            }
            // Only the finished flag is reset here; if the stop flag is still true from an earlier
            // run, the search rounds end after their first polled address.
            FlagaZakonczeniaDzialaniaSafe = false;

            myDevice = new HumanInterfaceDevice(MainWindow.VendorID, MainWindow.ProductID);
            if (myDevice.Connect())
            {
                // One-time setup before the rounds: radio mode, radio reset, then transmission
                // encryption off; any failure ends the search through ErrorHandler.
                if (UstawieniaPuszki.ZmienRadio(myDevice, RejestryPuszki.Radio.RFIDle_WspofazaOdbioruCiagla) != RezultatFunkcji.Sukces)
                {
                    ErrorHandler();
                    return;
                }
                
                if (FunkcjePuszki.ResetujRadio(myDevice) != RezultatFunkcji.Sukces)
                {
                    ErrorHandler();
                    return;
                }
                if (UstawieniaPuszki.WylaczSzyfrowanieTransmisji(myDevice) != RezultatFunkcji.Sukces)
                {
                    ErrorHandler();
                    return;
                }
                
                // A lower power moves on to the next level as soon as one poll finds nothing. At
                // the last level the search stops only after two empty polls in a row. At every
                // level there are at most five rounds.
                for (int i = 0; i < OutputPowerCount; i++)
                {
                    bool f_next = true;
                    int count = 0;
                    int count_none = 0;
                    while (f_next)
                    {
                        count++;

                        // Each round first sets the packet registers, the power and the wake
                        // timeout for the wake-up broadcast. It then switches to the service
                        // registers and the answer timeout for polling.
                        if (FunkcjePuszki.UstawRejestryRadia(myDevice, UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (UstawieniaRadia.UstawNowaMocNadawania(myDevice, OutputPower[i]) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (UstawieniaPuszki.ZmienTimeOut(myDevice, Urzadzenie.SearchingTimeOutWybudzanie_ms) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (Urzadzenie.WybudzWszystkieUrzadzenia(myDevice) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaSerwisowa) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (UstawieniaPuszki.ZmienTimeOut(myDevice, Urzadzenie.SearchingTimeOutAnswer_ms) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }

                        // Example at power 15: found, empty, empty stops after round 3; found,
                        // empty, found, empty, found stops at the five-round cap.
                        if (OdpytajWszystkieNumery())
                        {
                            count_none = 0;
                        }
                        else
                        {
                            if (OutputPowerCount == (i + 1))
                            {
                                count_none++;
                                if (count_none >= 2) f_next = false;
                            }
                            else
                            {
                                f_next = false;
                            }
                        }
                        if (count >= 5) f_next = false;
                        // This break leaves only the while loop; the check below also leaves the
                        // power loop.
                        if (FlagaStopuSafe) break;
                        Thread.Sleep(200);
                    }
                    
                    if (FlagaStopuSafe) break;
                }

                Thread.Sleep(500);

                // Names are read for the entries of znalezioneUrzadzenia, not noweUrzadzenia, and
                // this still runs when the rounds were stopped early.
                for (int i = 0; i < znalezioneUrzadzenia.Count; i++)
                {
                    if (znalezioneUrzadzenia[i].I_am_virtual) continue;
                    if (FunkcjePuszki.UstawRejestryRadia(myDevice, UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != RezultatFunkcji.Sukces)
                    {
                        ErrorHandler();
                        return;
                    }
                    // Each device is woken individually at the highest power, OutputPower[2],
                    // whatever level it answered at.
                    if(UstawieniaRadia.UstawNowaMocNadawania(myDevice, OutputPower[OutputPowerCount - 1]) != RezultatFunkcji.Sukces)
                    {
                        ErrorHandler();
                        return;
                    }
                    if (UstawieniaPuszki.ZmienTimeOut(myDevice,Urzadzenie.SearchingTimeOutWybudzanie_ms) != RezultatFunkcji.Sukces)
                    {
                        ErrorHandler();
                        return;
                    }
                    if(znalezioneUrzadzenia[i].WybudzUrzadzenie(myDevice)!=RezultatFunkcji.Sukces)
                    {
                        ErrorHandler();
                        return;
                    }

                    if (FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaSerwisowa) != RezultatFunkcji.Sukces)
                    {
                        ErrorHandler();
                        return;
                    }
                    if (UstawieniaPuszki.ZmienTimeOut(myDevice, Urzadzenie.ReadingTimeOut_ms) != RezultatFunkcji.Sukces)
                    {
                        ErrorHandler();
                        return;
                    }
                    // The result is not checked, so one failed name read does not stop the loop.
                    znalezioneUrzadzenia[i].OdczytajNazweUrzadzenia(myDevice);
                    Thread.Sleep(100);
                }
            }
            else
            {
                // A failed connection still falls through to set both flags below.
                WyswietlKomunikatBleduPolaczeniaProgramatora();
            }
            Thread.Sleep(500);
            FlagaStopuSafe = true;
            FlagaZakonczeniaDzialaniaSafe = true;
        }

        public bool FlagaStopuSafe {
            get { lock (myLock) { return flagaStopu; } }
            set { lock (myLock) { flagaStopu = value; } }
        }
        public bool FlagaZakonczeniaDzialaniaSafe
        {
            get { lock (myLock) { return flagaZakonczeniaDzialania; } }
            set { lock (myLock) { flagaZakonczeniaDzialania = value; } }
        }

        /// <summary>
        /// Any failed programmer call sets the stop flag, then the finished flag, and makes Szukaj
        /// return at once.
        /// </summary>
        private void ErrorHandler()
        {
            WyswietlKomunikatBleduPolaczeniaProgramatora();
            FlagaStopuSafe = true;
            FlagaZakonczeniaDzialaniaSafe = true;
        }

        private void WyswietlKomunikatBleduPolaczeniaProgramatora()
        {
            System.Windows.MessageBox.Show("Błąd połączenia z konfiguratorem. Sprawdź czy konfigurator został poprawnie połączony z komputerem. Jeżeli problem będzie się powtarzał odłącz przewód USB od komputera, połącz ponownie po 15 sekundach i spróbuj ponownie", "Błąd połączenia z konfiguratorem");
        }

        /// <summary>
        /// Polls every address whose last byte runs from 0 to 255 and returns true if any device
        /// answered. It returns false as soon as the stop flag is seen, even if devices already
        /// answered.
        /// </summary>
        private bool OdpytajWszystkieNumery()
        {
            bool rezultat = false;
            for (int i = 0; i < 256; i++)
            {
                byte[] numer_identyfikacyjny;

                if(FunkcjeUrzadzenia.PrzedstawSie(myDevice,Urzadzenie.KlasaByte, new byte[] { IdTransmisji[0],IdTransmisji[1],IdTransmisji[2],(byte)i},out numer_identyfikacyjny) == RezultatFunkcji.Sukces)
                {
                    // The first four bytes of the answer become the serial number stored with the
                    // device.
                    byte[] numer_seryjny = new byte[]{
                        numer_identyfikacyjny[0],
                        numer_identyfikacyjny[1],
                        numer_identyfikacyjny[2],
                        numer_identyfikacyjny[3]
                    };

                    // The NACK address is the two class bytes followed by the four serial bytes,
                    // six bytes in all.
                    byte[] numer_seryjny_dla_nack_sprzetowego = new byte[]{
                        Urzadzenie.KlasaByte[0],
                        Urzadzenie.KlasaByte[1],
                        numer_identyfikacyjny[0],
                        numer_identyfikacyjny[1],
                        numer_identyfikacyjny[2],
                        numer_identyfikacyjny[3]
                    };
                    
                    // The result of the NACK send is ignored; the device is listed whether or not
                    // it succeeds.
                    FunkcjePuszki.WyslijPakietNACK(myDevice, numer_seryjny_dla_nack_sprzetowego);
                    lock (myLock) {
                        // No check for an entry already present, so a device that answers in
                        // several rounds is added once per round.
                        noweUrzadzenia.Add(new Urzadzenie(numer_seryjny, new byte[0]));
                    }
                  rezultat=true;
                }
                if (FlagaStopuSafe) return false;
            }
            return rezultat;
        }
    }
}
