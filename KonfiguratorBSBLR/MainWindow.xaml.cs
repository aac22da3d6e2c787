using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using KonfiguratorBSBLR.Models;

using UrzadzenieHID;
using WspolneKlasy;
using ObslugaPuszki;

namespace KonfiguratorBSBLR
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private bool isClosed = false;
        /// <summary>
        /// Guarded by IsClosedLock because other threads may read or set this flag, not just the UI
        /// thread. The launcher sets it to false before Show and polls it afterwards.
        /// </summary>
        public bool IsClosed { get { lock (IsClosedLock) return isClosed; } set { lock (IsClosedLock) isClosed = value; } }
        private System.Object IsClosedLock = new System.Object();

        /// <summary>
        /// USB vendor and product IDs of the HID programmer (0x4D8, 0x55AB).
        /// </summary>
        public const int VendorID = 1240;
        public const int ProductID = 21931;

        // Ta sama kolekcja jest pokazywana w tabeli i przekazywana poszukiwaczowi
        private ObservableCollection<Urzadzenie> znalezioneUrzadzenia = new ObservableCollection<Urzadzenie>();
        /// <summary>
        /// Read and written only on the UI thread, from click handlers and DispatcherTimer ticks,
        /// so it has no lock.
        /// </summary>
        bool szukanieWToku = false;

        /// <summary>
        /// One searcher is reused for every search. Only its stop flag, transmission ID and target
        /// collection are set again for each run.
        /// </summary>
        private PoszukiwaczUrzadzen poszukiwacz = new PoszukiwaczUrzadzen();
        Thread watekPoszukiwacza;

        /// <summary>
        /// Non-null only while an identification window is open.
        /// </summary>
        IdentyfikacjaWindow identyfikacjaWindow;

        DispatcherTimer Timer_ProgramatorDetektor;
        DispatcherTimer Timer_Poszukiwacz;
        DispatcherTimer Timer_IdentyfikacjaWindow;

        public MainWindow()
        {
            InitializeComponent();

            // The grid shows this collection directly, so devices added by the timer appear
            // without rebinding.
            UrzadzeniaDataGrid.ItemsSource = znalezioneUrzadzenia;
            // SelectedIndex is static and starts at 0, so it is set to "nothing selected" here.
            Urzadzenie.SelectedIndex = -1;

            // One direct call sets the programmer label immediately, instead of waiting for the
            // first 500 ms tick.
            IRQ_Timer_ProgramatorDetektor(null, null);
            Timer_ProgramatorDetektor = new DispatcherTimer();
            Timer_ProgramatorDetektor.Tick += new EventHandler(IRQ_Timer_ProgramatorDetektor);
            // The programmer is checked twice a second, so plugging it in or out shows within
            // about 500 ms.
            Timer_ProgramatorDetektor.Interval = new TimeSpan(0, 0, 0, 0, 500);

            Timer_Poszukiwacz = new DispatcherTimer();
            Timer_Poszukiwacz.Tick += new EventHandler(IRQ_Timer_Poszukiwacz);
            Timer_Poszukiwacz.Interval = new TimeSpan(0, 0, 0, 0, 100);

            Timer_IdentyfikacjaWindow = new DispatcherTimer();
            Timer_IdentyfikacjaWindow.Tick += new EventHandler(IRQ_Timer_IdentyfikacjaWindow);
            Timer_IdentyfikacjaWindow.Interval = new TimeSpan(0, 0, 0, 0, 500);

            Timer_ProgramatorDetektor.Start();
            Timer_Poszukiwacz.Start();
            Timer_IdentyfikacjaWindow.Start();
        }

        #region Timery

        private void IRQ_Timer_ProgramatorDetektor(object sender, EventArgs e)
        {
            // A new HID object is built on every tick. Only its IsConnected result is used.
            HumanInterfaceDevice HID = new HumanInterfaceDevice(VendorID, ProductID);
            if (HID.IsConnected())
                usbLabel.Content = "wykryto konfigurator";
            else
                usbLabel.Content = "nie wykryto konfiguratora";
        }

        /// <summary>
        /// Runs every 100 ms. While a search is running, it merges the devices found so far into
        /// the grid's collection, and ends the search once the search thread has stopped.
        /// FlagaStopuSafe is the only end signal on the searcher's error path, and Stop sets it
        /// while the thread still reads names, so the thread itself must also have ended.
        /// </summary>
        private void IRQ_Timer_Poszukiwacz(object sender, EventArgs e)
        {
            if (!szukanieWToku) return;

            // noweUrzadzenia is filled by the search thread, so it is read under the same lock.
            lock (poszukiwacz.myLock)
            {
                // Devices are matched by ID, so a different object for a strip already listed is
                // skipped and the existing row keeps its state.
                foreach (Urzadzenie u in poszukiwacz.noweUrzadzenia)
                {
                    // A device heard again on a later pass is not added twice.
                    if (znalezioneUrzadzenia.FirstOrDefault(x => x.ID == u.ID) == null)
                        znalezioneUrzadzenia.Add(u);
                }
            }

            if ((poszukiwacz.FlagaStopuSafe || poszukiwacz.FlagaZakonczeniaDzialaniaSafe) && !watekPoszukiwacza.IsAlive)
            {
                // The merge above runs before this check, so devices from the thread's last pass
                // are listed before the buttons come back.
                szukanieWToku = false;
                SzukajButton.IsEnabled = true;
                StopButton.IsEnabled = false;
                // Identification needs at least one found device.
                IdentyfikujButton.IsEnabled = znalezioneUrzadzenia.Count > 0;
                UrzadzeniaDataGrid.IsEnabled = true;
                // The names are read by the search thread after the devices were added, so the rows
                // are refreshed to show them.
                UrzadzeniaDataGrid.Items.Refresh();
            }
        }

        private void IRQ_Timer_IdentyfikacjaWindow(object sender, EventArgs e)
        {
            if (identyfikacjaWindow != null && identyfikacjaWindow.flagaKoncaSafe)
            {
                // The reference is dropped first: selecting the strip below talks to it over the
                // radio and may show a message, while this timer keeps ticking.
                Urzadzenie zidentyfikowane = identyfikacjaWindow.znalezioneUrzadzenie;
                identyfikacjaWindow = null;
                this.IsEnabled = true;

                // Selecting the identified strip starts its PIN check and settings read.
                if (zidentyfikowane != null)
                    UrzadzeniaDataGrid.SelectedIndex = znalezioneUrzadzenia.ToList().FindIndex(x => x.ID == zidentyfikowane.ID);
            }
        }

        #endregion

        #region Szukanie i identyfikacja

        private void SzukajButton_Click(object sender, RoutedEventArgs e)
        {
            // The selection is dropped first, so no strip is contacted while the search thread uses
            // the programmer.
            UrzadzeniaDataGrid.SelectedIndex = -1;
            // The grid stays disabled for the whole search, so no other row can be chosen until
            // the timer ends the search.
            UrzadzeniaDataGrid.IsEnabled = false;
            SzukajButton.IsEnabled = false;
            StopButton.IsEnabled = true;
            IdentyfikujButton.IsEnabled = false;

            // Each search gets three random bytes as its transmission ID.
            byte[] idTransmisji = new byte[3];
            new Random().NextBytes(idTransmisji);

            // szukanieWToku is set only after the selection reset, so SelectionChanged still runs
            // for that reset. It clears Urzadzenie.SelectedIndex and disables the settings panel.
            szukanieWToku = true;
            poszukiwacz.IdTransmisji = idTransmisji;
            // Szukaj leaves the stop flag set after every run, so it is cleared before the next.
            poszukiwacz.FlagaStopuSafe = false;
            // The searcher gets the grid's own collection, not a copy.
            poszukiwacz.znalezioneUrzadzenia = znalezioneUrzadzenia;
            watekPoszukiwacza = new Thread(new ThreadStart(poszukiwacz.Szukaj));
            watekPoszukiwacza.Start();
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            // This only asks the thread to stop. The buttons come back when IRQ_Timer_Poszukiwacz
            // sees the thread has ended. Disabling Stop keeps it from being pressed again.
            poszukiwacz.FlagaStopuSafe = true;
            StopButton.IsEnabled = false;
        }

        private void IdentyfikujButton_Click(object sender, RoutedEventArgs e)
        {
            // This window stays disabled until the timer sees the identification window's end flag.
            // The identification window gets its own copy of the list.
            this.IsEnabled = false;
            identyfikacjaWindow = new IdentyfikacjaWindow(new List<Urzadzenie>(znalezioneUrzadzenia));
            // Owner keeps the identification window above this one and lets CenterOwner place it.
            identyfikacjaWindow.Owner = this;
            identyfikacjaWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            identyfikacjaWindow.Show();
        }

        #endregion

        #region Wybrana listwa

        /// <summary>
        /// Choosing a strip checks the PIN from the PIN box and reads its settings and name into
        /// the controls. Only then is the settings panel enabled. On a failure the selection is
        /// cleared, so the same row can be chosen again, for example after correcting the PIN.
        /// </summary>
        private void UrzadzeniaDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (szukanieWToku) return;
            // Urzadzenie.SelectedIndex still holds the previous row, so re-selecting it is ignored.
            if (Urzadzenie.SelectedIndex == UrzadzeniaDataGrid.SelectedIndex) return;

            Urzadzenie.SelectedIndex = UrzadzeniaDataGrid.SelectedIndex;
            ustawieniaGrid.IsEnabled = false;
            infoLabel.Content = "";
            // -1 means nothing is selected, and the settings panel stays disabled.
            if (Urzadzenie.SelectedIndex < 0) return;

            Urzadzenie urzadzenie = znalezioneUrzadzenia[Urzadzenie.SelectedIndex];
            // The PIN is taken once here. UstawzPin replaces it in the device after a change.
            // SprawdzPin2 comes first because it tells a wrong PIN from a strip that does not
            // answer; OdczytajNastawy checks the PIN again on its own.
            if (!WczytajPin(pinTextBox.Text, urzadzenie.pin) ||
                !WykonajOperacje(myDevice =>
                {
                    RezultatFunkcji rezultat;
                    if ((rezultat = urzadzenie.SprawdzPin2(myDevice)) != RezultatFunkcji.Sukces) return rezultat;
                    if ((rezultat = urzadzenie.OdczytajNastawy(myDevice)) != RezultatFunkcji.Sukces) return rezultat;
                    return urzadzenie.OdczytajNazweUrzadzenia(myDevice);
                }, Urzadzenie.ReadingTimeOut_ms))
            {
                // Setting -1 runs this handler again. That run stores -1 in
                // Urzadzenie.SelectedIndex and returns with the panel still disabled.
                UrzadzeniaDataGrid.SelectedIndex = -1;
                return;
            }

            // The 2-bit fields hold 0-3, which are the combo indexes.
            nazwaTextBox.Text = urzadzenie.NazwaNowa;
            AnalizaListwyACombo.SelectedIndex = urzadzenie.AnalizaListwyA;
            AnalizaListwyBCombo.SelectedIndex = urzadzenie.AnalizaListwyB;
            CzestotliwoscPracyCombo.SelectedIndex = urzadzenie.CzestotliwoscPracyUrzadzenia;
            SygnalizacjaBledowCheckBox.IsChecked = urzadzenie.SygnalizacjaBledow;
            SygnalizacjaUzyciaListwyCheckBox.IsChecked = urzadzenie.SygnalizacjaUzyciaListwy;
            ustawieniaGrid.IsEnabled = true;
            UrzadzeniaDataGrid.Items.Refresh();
        }

        private void ZapiszButton_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected strip. Urzadzenie.SelectedIndex is -1 otherwise, and the collection
            // indexer would throw.
            Urzadzenie urzadzenie = znalezioneUrzadzenia[Urzadzenie.SelectedIndex];
            // The new values are stored in the device object before the write and stay there even
            // if the write fails. Only Nazwa waits for success.
            urzadzenie.AnalizaListwyA = (byte)AnalizaListwyACombo.SelectedIndex;
            urzadzenie.AnalizaListwyB = (byte)AnalizaListwyBCombo.SelectedIndex;
            urzadzenie.CzestotliwoscPracyUrzadzenia = (byte)CzestotliwoscPracyCombo.SelectedIndex;
            urzadzenie.SygnalizacjaBledow = SygnalizacjaBledowCheckBox.IsChecked == true;
            urzadzenie.SygnalizacjaUzyciaListwy = SygnalizacjaUzyciaListwyCheckBox.IsChecked == true;
            urzadzenie.NazwaNowa = nazwaTextBox.Text;

            if (WykonajOperacje(myDevice =>
                {
                    RezultatFunkcji rezultat;
                    if ((rezultat = urzadzenie.ZapiszNastawy(myDevice)) != RezultatFunkcji.Sukces) return rezultat;
                    return urzadzenie.ZapiszNazwe(myDevice);
                }, Urzadzenie.WritingTimeOut_ms))
            {
                // NazwaNowa becomes the current name only after both writes succeeded.
                urzadzenie.Nazwa = urzadzenie.NazwaNowa;
                UrzadzeniaDataGrid.Items.Refresh();
            }
        }

        private void ZmienPinButton_Click(object sender, RoutedEventArgs e)
        {
            Urzadzenie urzadzenie = znalezioneUrzadzenia[Urzadzenie.SelectedIndex];
            // A malformed new PIN stops here, before any radio traffic.
            if (!WczytajPin(nowyPinTextBox.Text, urzadzenie.nowyPin)) return;
            WykonajOperacje(urzadzenie.UstawzPin, Urzadzenie.WritingTimeOut_ms);
        }

        private void ParowanieButton_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacje(znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczParowanie, Urzadzenie.WritingTimeOut_ms);
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacje(znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ResetUrzadzenia, Urzadzenie.WritingTimeOut_ms);
        }

        private void OdezwijSieButton_Click(object sender, RoutedEventArgs e)
        {
            // PobudzUrzadzenie opens its own connection and needs neither the PIN nor encryption.
            RezultatFunkcji rezultat = Odpytywacz.PobudzUrzadzenie(znalezioneUrzadzenia[Urzadzenie.SelectedIndex]);
            if (rezultat != RezultatFunkcji.Sukces)
                PokazBlad(rezultat);
            else
                infoLabel.Content = "komenda została wykonana pomyślnie";
        }

        #endregion

        #region Komunikacja z listwą

        /// <summary>
        /// One radio session with the selected strip, in the order of Odpytywacz.PobudzUrzadzenie
        /// after switching the dongle's encryption off: wake it under the normal-operation radio settings, switch to the service settings and
        /// the given timeout, secure the link with a fresh seed, then run the operation. The first
        /// failure is shown and ends the session. Encryption is switched off again once it was
        /// attempted, and the connection is closed in every case.
        /// </summary>
        private bool WykonajOperacje(Func<HumanInterfaceDevice, RezultatFunkcji> operacja, ushort timeOut_ms)
        {
            // Every caller passes an operation on this same selected device.
            Urzadzenie urzadzenie = znalezioneUrzadzenia[Urzadzenie.SelectedIndex];
            RezultatFunkcji rezultat;
            bool szyfrowanieWlaczane = false;
            HumanInterfaceDevice myDevice = new HumanInterfaceDevice(VendorID, ProductID);
            try
            {
                // A return inside try still runs finally, so the connection is disposed on every
                // early exit.
                if (!myDevice.Connect()) return PokazBlad(RezultatFunkcji.WSTEPNE_POLACZENIE_NIEPOPRAWNE);
                // The previous session may have left the dongle encrypting (a strip that stopped
                // answering, or a Reset), so every session starts in the clear.
                if ((rezultat = UstawieniaPuszki.WylaczSzyfrowanieTransmisji(myDevice)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);
                if ((rezultat = FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaNormalnaPracaUrzadzenia)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);
                if ((rezultat = urzadzenie.WybudzUrzadzenie(myDevice)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);
                if ((rezultat = FunkcjePuszki.UstawRejestryRadia(myDevice, Urzadzenie.konfiguracjaRadiaSerwisowa)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);
                if ((rezultat = UstawieniaPuszki.ZmienTimeOut(myDevice, timeOut_ms)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);

                //wlaczenie szyfrowania puszki
                byte[] losowyCiag = new byte[4];
                // Each session gets a fresh 4-byte seed.
                new Random().NextBytes(losowyCiag);
                szyfrowanieWlaczane = true;
                if ((rezultat = urzadzenie.WlaczSzyfrowanie(myDevice, losowyCiag)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);

                if ((rezultat = operacja(myDevice)) != RezultatFunkcji.Sukces) return PokazBlad(rezultat);
            }
            finally
            {
                //wylaczenie szyfrowania puszki
                if (szyfrowanieWlaczane)
                    urzadzenie.WylaczSzyfrowanie(myDevice);
                myDevice.Dispose();
            }
            // Reached only when every step returned Sukces.
            infoLabel.Content = "komenda została wykonana pomyślnie";
            return true;
        }

        /// <summary>
        /// Shows why a radio operation failed and returns false. Only SprawdzPin2 tells a wrong PIN
        /// from a missing answer; the other operations check the PIN with SprawdzPin, which reports
        /// both as ZlyPIN.
        /// </summary>
        private bool PokazBlad(RezultatFunkcji rezultat)
        {
            // Clears the previous success message so it does not stand next to the error.
            infoLabel.Content = "";
            if (rezultat == RezultatFunkcji.ZlyPIN)
                MessageBox.Show("Listwa bezpieczeństwa odrzuciła PIN. Sprawdź wprowadzony PIN.", "Niepoprawny PIN", MessageBoxButton.OK);
            else if (rezultat == RezultatFunkcji.BrakOdpowiedziUrzadzenia)
                MessageBox.Show("Listwa bezpieczeństwa nie odpowiedziała. Sprawdź czy jest podłączona do zasilania i czy nie jesteś od niej zbyt daleko.", "Brak odpowiedzi listwy", MessageBoxButton.OK);
            else
                MessageBox.Show("Błąd połączenia z konfiguratorem. Sprawdź czy konfigurator jest podłączony do komputera.", "Błąd konfiguratora", MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// Takes exactly four digits, one per byte, first digit first: "1234" gives 1, 2, 3, 4.
        /// Anything else leaves pin unchanged and shows a message.
        /// </summary>
        private bool WczytajPin(string tekst, byte[] pin)
        {
            // The check compares against '0'..'9' rather than calling char.IsDigit, so only ASCII
            // digits pass. char.IsDigit would also accept digits from other Unicode scripts.
            if (tekst.Length != 4 || !tekst.All(c => c >= '0' && c <= '9'))
            {
                MessageBox.Show("PIN musi składać się z 4 cyfr!", "Niepoprawny PIN", MessageBoxButton.OK);
                return false;
            }
            // '7' - '0' is 7, so each byte holds the digit's value, not its character code.
            for (int i = 0; i < 4; i++) pin[i] = (byte)(tekst[i] - '0');
            return true;
        }

        #endregion

        #region Okno

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The timers would keep ticking after the window is gone, and a running search is asked
            // to stop.
            Timer_ProgramatorDetektor.Stop();
            Timer_Poszukiwacz.Stop();
            Timer_IdentyfikacjaWindow.Stop();
            // The search thread is only asked to stop here, and the window does not wait for it to
            // end.
            poszukiwacz.FlagaStopuSafe = true;
            // Set after base.OnClosed has run, so code checking IsClosed sees true only after the
            // close handlers have finished.
            IsClosed = true;
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinimalizeButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        #endregion
    }
}
