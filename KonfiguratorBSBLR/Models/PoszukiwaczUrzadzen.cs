/*
 * Scans the radio for devices through the adapter and collects those that respond into
 * noweUrzadzenia; it is meant to run on a worker thread while another thread watches the
 * lock-guarded flags. Szukaj connects and prepares the adapter. For each power level in
 * OutputPower it then repeatedly wakes all devices, switches to service settings and calls
 * OdpytajWszystkieNumery to probe every address. After the scan it wakes each non-virtual entry of
 * znalezioneUrzadzenia and reads its name. Any thread can abort the scan through FlagaStopuSafe.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;
using ObslugaUrzadzenia;
using System.Linq;

namespace KonfiguratorBSBLR.Models
{
    public class PoszukiwaczUrzadzen
    {
        /// <summary>
        /// Power values are tried in this order, one scan stage each, and the last entry gets the
        /// stricter stopping rule in Szukaj.
        /// </summary>
        public static byte[] OutputPower = new byte[] { 5, 10, 15 };
        /// <summary>
        /// Cleared at the start of Szukaj and filled by OdpytajWszystkieNumery, both under myLock,
        /// so readers on other threads should take the same lock.
        /// </summary>
        public ObservableCollection<Urzadzenie> noweUrzadzenia = new ObservableCollection<Urzadzenie>();
        public bool flagaStopu = false;
        public bool flagaZakonczeniaDzialania = false;

        /// <summary>
        /// Public so that other threads can lock it while reading noweUrzadzenia; both flag
        /// properties use it as well.
        /// </summary>
        public object myLock = new object();

        /// <summary>
        /// Taken from OutputPower when the instance is created, so assigning a new array to
        /// OutputPower later does not change this count.
        /// </summary>
        int OutputPowerCount = OutputPower.Count();
        HumanInterfaceDevice myDevice;

        /// <summary>
        /// Must be assigned before Szukaj reaches the name-reading loop. It is read by index and is
        /// a separate collection from noweUrzadzenia.
        /// </summary>
        public ObservableCollection<Urzadzenie> znalezioneUrzadzenia;
        /// <summary>
        /// Supplies the first three bytes of every probed address, so it needs at least three
        /// elements.
        /// </summary>
        public byte[] IdTransmisji;

        public PoszukiwaczUrzadzen()
        {
        }

        public void Szukaj()
        {
            lock (myLock)
            {
                noweUrzadzenia.Clear();
            }
            // Cleared here so that a watcher does not see a finished state left over from an
            // earlier run.
            FlagaZakonczeniaDzialaniaSafe = false;
            myDevice = new HumanInterfaceDevice(MainWindow.VendorID, MainWindow.ProductID);
            if (myDevice.Connect())
            {
                if (UstawieniaPuszki.ZmienRadio(myDevice, ObslugaPuszki.RejestryPuszki.Radio.WareMode) != RezultatFunkcji.Sukces)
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
                // Stopping rule per level, with three levels: at levels 0 and 1 the loop ends on
                // the first pass that finds nothing new. At the last level it needs two passes in
                // a row with nothing new, and a pass with a find resets that count. Every level
                // ends after its fifth pass.
                for (int nrMocy = 0; nrMocy < OutputPowerCount; nrMocy++)
                {
                    bool toBeContinued = true;
                    int itteration = 0;

                    int endItterationCounter = 0;
                    while (toBeContinued)
                    {
                        itteration++;
                        // Devices are woken under normal-operation settings at the current power.
                        // The adapter then switches to service settings and the searching timeout
                        // before probing.
                        if (FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaNormalnaPracaUrzadzenia) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (UstawieniaRadia.UstawNowaMocNadawania(myDevice, OutputPower[nrMocy]) != RezultatFunkcji.Sukces)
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
                        if (UstawieniaPuszki.ZmienTimeOut(myDevice, Urzadzenie.SearchingTimeOut_ms) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (OdpytajWszystkieNumery())
                        {
                            endItterationCounter = 0;
                        }
                        else
                        {
                            if (OutputPowerCount != nrMocy + 1) toBeContinued = false;
                            else
                            {
                                endItterationCounter++;
                                if (endItterationCounter >= 2) toBeContinued = false;
                            }
                        }

                        if (itteration >= 5) toBeContinued = false;

                        // Checked after every pass and again after the inner loop, so a stop
                        // request leaves both loops and goes on to the name-reading loop.
                        if (FlagaStopuSafe)
                        {
                            break;
                        }
                        Thread.Sleep(200);
                    }

                    if (FlagaStopuSafe)
                    {
                        break;
                    }
                }


                // Virtual entries are skipped. Each real device is woken, then its name is read
                // under the reading timeout, with 100 ms between devices. The result of the name
                // read is not checked, so a silent device does not end the loop.
                for (int i = 0; i < znalezioneUrzadzenia.Count; i++)
                {
                    if (!znalezioneUrzadzenia[i].I_am_virtual)
                    {
                        if (FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaNormalnaPracaUrzadzenia) != RezultatFunkcji.Sukces)
                        {
                            ErrorHandler();
                            return;
                        }
                        if (znalezioneUrzadzenia[i].WybudzUrzadzenie(myDevice) != RezultatFunkcji.Sukces)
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
                        znalezioneUrzadzenia[i].OdczytajNazweUrzadzenia(myDevice);
                        Thread.Sleep(100);
                    }
                }
            }
            else
            {
                WyswietlKomunikatBleduPolaczeniaProgramatora();
            }
            // Reached after a successful scan and also when the adapter did not connect, so a
            // watcher sees the run end on both paths.
            Thread.Sleep(500);
            FlagaStopuSafe = true;
            FlagaZakonczeniaDzialaniaSafe = true;
        }

        #region Threads safe get and set

        public bool FlagaStopuSafe
        {
            get
            {
                lock (myLock)
                {
                    return flagaStopu;
                }
            }
            set
            {
                lock (myLock)
                {
                    flagaStopu = value;
                }
            }
        }

        public bool FlagaZakonczeniaDzialaniaSafe
        {
            get
            {
                lock (myLock)
                {
                    return flagaZakonczeniaDzialania;
                }
            }
            set
            {
                lock (myLock)
                {
                    flagaZakonczeniaDzialania = value;
                }
            }
        }

        #endregion Threads safe get and set

        /// <summary>
        /// Shows the adapter error message and sets the stop flag.
        /// </summary>
        void ErrorHandler()
        {
            WyswietlKomunikatBleduPolaczeniaProgramatora();
            FlagaStopuSafe = true;
        }

        void WyswietlKomunikatBleduPolaczeniaProgramatora()
        {
            System.Windows.MessageBox.Show("Puszka (konfigurator) nie odpowiada. Sprawdź czy konfigurator jest podłączony do komputera i spróbuj ponownie.", "Błąd konfiguratora");
        }

        private bool OdpytajWszystkieNumery()
        {
            bool nowyNumerZnaleziony = false;
            // Probes last address bytes 0 through 126, placed after the three bytes of
            // IdTransmisji. On success the reply's four ID bytes become a new entry, and 10 ms
            // later a NACK is sent, addressed by the two class bytes followed by that ID. Returns
            // true if any address answered, and false if none did or if a stop was requested, even
            // after finds.
            for (int ostatniBajt = 0; ostatniBajt < sbyte.MaxValue; ostatniBajt++)
            {
                byte[] ID;

                RezultatFunkcji rezultat = FunkcjeUrzadzenia.PrzedstawSie(myDevice, Urzadzenie.KlasaByte, new byte[] { IdTransmisji[0], IdTransmisji[1], IdTransmisji[2], (byte)ostatniBajt }, out ID);

                if (rezultat == RezultatFunkcji.Sukces)
                {
                    byte[] idUrzadzenia = new byte[] { ID[0], ID[1], ID[2], ID[3] };
                    Thread.Sleep(10);
                    byte[] adresNACK = new byte[] { Urzadzenie.KlasaByte[0], Urzadzenie.KlasaByte[1], ID[0], ID[1], ID[2], ID[3] };
                    FunkcjePuszki.WyslijPakietNACK(myDevice, adresNACK);
                    lock (myLock)
                    {
                        Urzadzenie device = new Urzadzenie(idUrzadzenia, new byte[0]);
                        noweUrzadzenia.Add(device);
                    }
                    nowyNumerZnaleziony = true;
                }

                if (FlagaStopuSafe) return false;

            }
            return nowyNumerZnaleziony;
        }


    }
}
