/*
 * Main window of a WPF calendar-controller configurator. It watches for a USB HID programmer and
 * starts a background search thread. Devices the search finds go into an observable collection
 * shown in a grid. Child windows for messages, dialogs, PIN entry and identification are opened
 * without blocking, with this window disabled. Dispatcher timers then poll their completion flags
 * and act on the results. The 100 ms search timer merges devices that the worker thread publishes
 * under poszukiwacz.myLock, and restores the buttons once the worker raises its finished flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using KonfiguratorKalendarza.Models;
using System.Windows.Documents;
using System.Windows.Threading;
using WpfStyle;
using KonfiguracjaKalendarza;
using KonfiguratorKalendarza;

namespace KonfiguratorKalendarza
{
    public partial class MainWindow : Window
    {
        private bool isClosed = false;
        /// <summary>
        /// The getter and setter both lock IsClosedLock, so a value written on one thread is read
        /// consistently on another. Field initializers run before the constructor, so the lock
        /// object exists before any access.
        /// </summary>
        public bool IsClosed { get { lock (IsClosedLock) return isClosed; } set { lock (IsClosedLock) isClosed = value; } }
        private System.Object IsClosedLock = new System.Object();

        /// <summary>
        /// Vendor and product IDs of the programmer, used to build a fresh HID handle on every
        /// detector tick.
        /// </summary>
        public const int VendorID = 0x4D8;
        public const int ProductID = 0x55AB;
        /// <summary>
        /// A relative path, so the file is looked up in the process's current working directory.
        /// </summary>
        private const string PINuzytkownikaPath = "Kalendarz_PIN.cfg";

        /// <summary>
        /// Devices shown in the grid. The same instance is handed to the search worker in
        /// szukajButton_Click, so the worker and the UI thread share it.
        /// </summary>
        private ObservableCollection<Urzadzenie> znalezioneUrzadzenia = new ObservableCollection<Urzadzenie>();
        /// <summary>
        /// Ticks left before the info label is cleared. It is counted down by the 100 ms timer only
        /// while no search is running, so a value of 10 clears the label after about one second.
        /// </summary>
        int infoLabelcounterToReset = 0;
        /// <summary>
        /// Set by the stop button or when the search finishes, and consumed by exactly one extra
        /// grid refresh in IRQ_Timer_Poszukiwacz.
        /// </summary>
        bool szukanieSkonczone = false;
        bool szukanieWToku = false;
        /// <summary>
        /// While false, ZapiszPINuzytkownikaDoPliku does nothing, so loading the PIN text box from
        /// the file is not written back to the file.
        /// </summary>
        bool isInitialized = false;
        /// <summary>
        /// Refreshed every 500 ms by IRQ_Timer_ProgramatorDetektor. Search and identification
        /// refuse to start while it is false.
        /// </summary>
        bool programatorJestPodlaczony = false;

        private PoszukiwaczUrzadzen poszukiwacz = new PoszukiwaczUrzadzen();
        private Brama brama = new Brama();

        /// <summary>
        /// Each child window field is non-null only while that window is pending; its timer sets it
        /// back to null once the window reports completion.
        /// </summary>
        MyMessageBox messageBoxWindow;
        PINWindow pinWindow;
        IdentyfikacjaWindow identyfikacjaWindow;
        MyDialogBox dialogBoxWindow;

        DispatcherTimer Timer_ProgramatorDetektor;
        DispatcherTimer Timer_Poszukiwacz;
        DispatcherTimer Timer_MyMessageBox;
        DispatcherTimer Timer_MyDialogBox;
        DispatcherTimer Timer_PINWindow;
        DispatcherTimer Timer_IdentyfikacjaWindow;
        Thread watekPoszukiwacza;

        /// <summary>
        /// Records which action a confirmation in MyDialogBox should run. IRQ_Timer_MyDialogBox
        /// clears both flags after any answer.
        /// </summary>
        bool CzekajNaPotwierdzenieUsunieciaWszystkichPilotow = false;
        bool CzekajNaPotwierdzenieWyslaniaKonfiguracji = false;

        /// <summary>
        /// One entry per day for fourteen user days and fourteen statutory holidays. The
        /// loaded-settings paths refresh all fourteen holiday entries.
        /// </summary>
        DzienUzytkownika[] dzienUzytkownika = new DzienUzytkownika[14];
        DzienUstawowoWolny[] dzienUstawowoWolny = new DzienUstawowoWolny[14];
        PlanDniaViewModel planDnia;
        PlanDniaAstroViewModel planDniaAstro;
        /// <summary>
        /// Six open and close time pickers, matching the six astro day-plan events refreshed in the
        /// PIN and file-load paths.
        /// </summary>
        ComboBox[] godzinaOtwarciaCombo = new ComboBox[6];
        ComboBox[] minutaOtwarciaCombo = new ComboBox[6];
        ComboBox[] godzinaZamknieciaCombo = new ComboBox[6];
        ComboBox[] minutaZamknieciaCombo = new ComboBox[6];

        DataGridCellInfo UrzadzeniaGridCellInfo;

        bool isChangeEnable = true;
        /// <summary>
        /// Grid index of the device whose settings were last loaded; set to -1 when a device is
        /// removed.
        /// </summary>
        int urzadzeniaDataGridSelectedIndex_Previous = -1;
        /// <summary>
        /// The view models are created before the Init methods, and the selection is reset before
        /// isInitialized becomes true. The PIN file is read only after that, so a missing file
        /// really gets a default written. The detector runs once synchronously so the USB label is
        /// correct before its first 500 ms tick.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            planDnia = new PlanDniaViewModel();
            planDniaAstro = new PlanDniaAstroViewModel();

            DniUzytkownikaInit();
            DniUstawowoWolneInit();
            KonfiguracjaOdbiornikaInit();
            PlanTygodniowyInit();

            kalendarzModeCombo.SelectedIndex = 0;

            UrzadzeniaDataGridInit();
            // The handler ignores its arguments, so null sender and event args are enough to empty
            // the list and drop any selection.
            wyczyscButton_Click(null, null);
            isInitialized = true;

            SzukajButton.IsEnabled = true;
            StopSzukaniaButton.IsEnabled = false;
            identyfikujUrzadzeniaButton.IsEnabled = false;
            nowyButton.IsEnabled = true;
            zapiszButton.IsEnabled = false;
            otworzButton.IsEnabled = true;
            WyczyscWybranyButton.IsEnabled = false;
            WyczyscButton.IsEnabled = false;
            MainCanvas.IsEnabled = false;
            ZakrycieUstawienBorder.Visibility = Visibility.Visible;
            UrzadzeniaDataGrid.SelectedIndex = -1;
            UrzadzeniaDataGridDisable();
            ZablokujZakladki();
            Ustawienia_TabItem.IsSelected = true;
            // Runs after isInitialized is set. When the file does not exist, the default PIN is
            // saved to disk instead of being skipped.
            OdczytajPINuzytkownikaZPliku();

            // Direct call so the connection state is known immediately instead of after the first
            // interval.
            IRQ_Timer_ProgramatorDetektor(null, null);
            Timer_ProgramatorDetektor = new DispatcherTimer();
            Timer_ProgramatorDetektor.Tick += new EventHandler(IRQ_Timer_ProgramatorDetektor);
            Timer_ProgramatorDetektor.Interval = new TimeSpan(0, 0, 0, 0, 500);

            Timer_Poszukiwacz = new DispatcherTimer();
            Timer_Poszukiwacz.Tick += new EventHandler(IRQ_Timer_Poszukiwacz);
            // Polls the search worker every 100 ms, faster than the 500 ms child-window timers, so
            // found devices appear promptly.
            Timer_Poszukiwacz.Interval = new TimeSpan(0, 0, 0, 0, 100);

            Timer_MyMessageBox = new DispatcherTimer();
            Timer_MyMessageBox.Tick += new EventHandler(IRQ_Timer_MyMessageBox);
            Timer_MyMessageBox.Interval = new TimeSpan(0, 0, 0, 0, 500);

            Timer_MyDialogBox = new DispatcherTimer();
            Timer_MyDialogBox.Tick += new EventHandler(IRQ_Timer_MyDialogBox);
            Timer_MyDialogBox.Interval = new TimeSpan(0, 0, 0, 0, 500);

            Timer_PINWindow = new DispatcherTimer();
            Timer_PINWindow.Tick += new EventHandler(IRQ_Timer_PINWindow);
            Timer_PINWindow.Interval = new TimeSpan(0, 0, 0, 0, 500);

            Timer_IdentyfikacjaWindow = new DispatcherTimer();
            Timer_IdentyfikacjaWindow.Tick += new EventHandler(IRQ_Timer_IdentyfikacjaWindow);
            Timer_IdentyfikacjaWindow.Interval = new TimeSpan(0, 0, 0, 0, 500);

            // Timers start only after every field and handler is in place, because their handlers
            // touch the controls and collections set up above.
            Timer_ProgramatorDetektor.Start();
            Timer_Poszukiwacz.Start();
            Timer_MyMessageBox.Start();
            Timer_MyDialogBox.Start();
            Timer_PINWindow.Start();
            Timer_IdentyfikacjaWindow.Start();
        }

        /// <summary>
        /// Builds a new HID object for the fixed vendor and product IDs on each tick. It uses only
        /// its connection check to set the flag and turn the label green or red.
        /// </summary>
        private void IRQ_Timer_ProgramatorDetektor(object sender, EventArgs e)
        {
            UrzadzenieHID.HumanInterfaceDevice HID = new UrzadzenieHID.HumanInterfaceDevice(VendorID, ProductID);
            if (HID.IsConnected())
            {
                programatorJestPodlaczony = true;
                usbLabel.Content = "wykryto konfigurator";
                usbLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 26, 222, 26));
            }
            else
            {
                programatorJestPodlaczony = false;
                usbLabel.Content = "nie wykryto konfiguratora";
                usbLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 77, 77));
            }
        }
        /// <summary>
        /// Once the identification window signals it is done, the identified device's ID is mapped
        /// to its index in the collection. FindIndex yields -1 when no device matches, which clears
        /// the grid selection. The main window is re-enabled either way.
        /// </summary>
        private void IRQ_Timer_IdentyfikacjaWindow(object sender, EventArgs e)
        {
            if(identyfikacjaWindow != null)
            {
                if (identyfikacjaWindow.flagaKoncaSafe)
                {
                    if (identyfikacjaWindow.znalezionoJednoUrzadzenie && identyfikacjaWindow.znalezioneUrzadzenie != null)
                    {
                        // The index is stored in the static Urzadzenie.SelectedIndex, which the
                        // PIN and file-load paths later use to address the selected device.
                        Models.Urzadzenie.SelectedIndex = znalezioneUrzadzenia.ToList().FindIndex(x => x.ID == identyfikacjaWindow.znalezioneUrzadzenie.ID);
                        UrzadzeniaDataGrid.SelectedIndex = Models.Urzadzenie.SelectedIndex;
                    }
                    this.IsEnabled = true;
                    identyfikacjaWindow = null;
                }
            }
        }
        /// <summary>
        /// Handles the PIN window after it closes. A confirmed PIN is split into digits and
        /// checked. Settings are then read, and on success the tabs are unlocked and every
        /// configuration view is filled in. Each failure path deselects the device, re-enables this
        /// window and shows an error.
        /// </summary>
        private void IRQ_Timer_PINWindow(object sender, EventArgs e)
        {
            if (pinWindow != null)
            {
                if(pinWindow.IsClosed)
                {
                    if (pinWindow.Zatweirdzone)
                    {
                        // Splits the number into four decimal digits. For 4729: 4729/1000=4,
                        // 729/100=7, 29/10=2 and 9%10=9 gives {4,7,2,9}. Only values from 0 to
                        // 9999 give one digit per byte.
                        int pin = 0;
                        if(Int32.TryParse(pinWindow.WprowadzoneHaslo, out pin))
                        {
                            znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[0] = (byte)(pin / 1000);
                            znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[1] = (byte)((pin % 1000) / 100);
                            znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[2] = (byte)((pin % 100) / 10);
                            znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[3] = (byte)((pin % 10) / 1);
                        }
                        else
                        {
                            OdznaczWybraneUrzadzenie();
                            this.IsEnabled = true;
                            // The window reference is kept but its IsClosed flag is cleared. Later
                            // ticks therefore skip it until it reports closed again, unlike the
                            // normal path, which sets pinWindow to null.
                            pinWindow.IsClosed = false;
                            myMessageBox_Show("Niepoprawny format PINu.", "Błąd");
                            return;
                        }

                        RezultatSprawdzeniaPINu result;

                        // The result has three outcomes: correct continues, incorrect reports a
                        // bad PIN, and any other value is treated as the device not answering.
                        if((result = SprawdzPIN(znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin)) == RezultatSprawdzeniaPINu.Poprawny)
                        {
                            // Blocks the UI thread for 500 ms between the PIN check and the
                            // settings read.
                            Thread.Sleep(500);

                            if (OdczytajNastawyUrzadzenia())
                            {
                                OdblokujZakladki();
                                WczytajUstawieniaUrzadzenia(Urzadzenie.SelectedIndex);
                                // Remembers which device's settings are now on screen.
                                urzadzeniaDataGridSelectedIndex_Previous = Urzadzenie.SelectedIndex;
                                MainCanvas.IsEnabled = true;
                                ZakrycieUstawienBorder.Visibility = Visibility.Hidden;
                                Ustawienia_TabItem.IsSelected = true;
                                UrzadzeniaDataGridEnable();
                                wybraneUrzadzenieInfoLabel.Content = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ID + "      " + znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Nazwa;
                                NazwaTextBox_Inside.Text = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;
                                ShowDzienUzytkownikaConfiguration();
                                ShowPlanDniaConfiguration();
                                ShowDniUstawowoWolneConfiguration();
                                ShowKonfiguracjaOdbiornikaConfiguration();
                                ShowPlanDniaAstroConfiguration();
                                // After the views are filled, all fourteen holiday entries and all
                                // six astro mode combos are refreshed to show the loaded values.
                                for (int i = 0; i < 14; i++) dzienUstawowoWolny[i].Refresh();
                                for (int i = 0; i < 6; i++) TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);
                            }
                            else
                            {
                                OdznaczWybraneUrzadzenie();
                                this.IsEnabled = true;
                                pinWindow.IsClosed = false;
                                myMessageBox_Show("Wystąpił błąd podczas odczytu nastaw wybranego kontrolera.", "Błąd");
                                return;
                            }
                        }
                        else if(result == RezultatSprawdzeniaPINu.Niepoprawny)
                        {
                            OdznaczWybraneUrzadzenie();
                            this.IsEnabled = true;
                            pinWindow.IsClosed = false;
                            myMessageBox_Show("Wprowadzony PIN jest niepoprawny.", "Błąd");
                            return;
                        }
                        else
                        {
                            OdznaczWybraneUrzadzenie();
                            this.IsEnabled = true;
                            pinWindow.IsClosed = false;
                            Error_UrzadzenieNieOdpowiedzialo();
                            return;
                        }
                    }
                    else
                    {
                        // The user cancelled the PIN window, so the selection is dropped and
                        // nothing is read.
                        OdznaczWybraneUrzadzenie();
                    }
                    this.IsEnabled = true;
                    pinWindow = null;
                }
            }
        }

        /// <summary>
        /// Only the reset button counts as confirmation. If both flags were set, sending the
        /// configuration wins over removing all remotes. Both flags are cleared whatever was
        /// pressed, so a later dialog cannot run a stale action.
        /// </summary>
        private void IRQ_Timer_MyDialogBox(object sender, EventArgs e)
        {
            if(dialogBoxWindow != null)
            {
                if(dialogBoxWindow.flagaKoncaSafe)
                {
                    this.IsEnabled = true;

                    if(dialogBoxWindow.rezultat == MyDialogBox.WcisnietyPrzycisk.reset)
                    {
                        if(CzekajNaPotwierdzenieWyslaniaKonfiguracji)
                        {
                            ZapiszNastawyUrzadzenia();
                        }
                        else if(CzekajNaPotwierdzenieUsunieciaWszystkichPilotow)
                        {
                            RemoveAllRemotes();
                        }
                    }
                    CzekajNaPotwierdzenieUsunieciaWszystkichPilotow = false;
                    CzekajNaPotwierdzenieWyslaniaKonfiguracji = false;
                    dialogBoxWindow = null;
                }
            }
        }
        /// <summary>
        /// Waits for the message box to finish, then re-enables this window and drops the
        /// reference.
        /// </summary>
        private void IRQ_Timer_MyMessageBox(object sender, EventArgs e)
        {
            if (messageBoxWindow != null)
            {
                if (messageBoxWindow.flagaKoncaSafe)
                {
                    this.IsEnabled = true;
                    messageBoxWindow = null;
                }
            }
        }

        /// <summary>
        /// While a search runs, each tick merges the worker's new devices and refreshes the grid.
        /// When idle, it updates the button states and counts down the info label. The
        /// finished-flag block then restores the controls once and clears the flag so it does not
        /// repeat.
        /// </summary>
        private void IRQ_Timer_Poszukiwacz(object sender, EventArgs e)
        {
            if(szukanieWToku)
            {
                // The worker's list is read under the same lock the worker and the stop button
                // use.
                lock(poszukiwacz.myLock)
                {
                    foreach (Urzadzenie u in poszukiwacz.noweUrzadzenia)
                    {
                        // Deduplicates by ID, so a device reported on several ticks is added only
                        // once.
                        if (znalezioneUrzadzenia.FirstOrDefault(x => x.ID == u.ID) == null)
                            znalezioneUrzadzenia.Add(u);
                    }
                    UrzadzeniaDataGridRefresh();
                }

                if (poszukiwacz.FlagaZakonczeniaDzialaniaSafe)
                {
                    szukanieWToku = false;
                    SzukajButton.IsEnabled = true;
                    StopSzukaniaButton.IsEnabled = false;
                    if (znalezioneUrzadzenia.Count > 0)
                    {
                        WyczyscButton.IsEnabled = true;
                        WyczyscWybranyButton.IsEnabled = true;

                        if (Urzadzenie.SelectedIndex != -1)
                            zapiszButton.IsEnabled = true;

                        nowyButton.IsEnabled = true;
                        otworzButton.IsEnabled = true;
                    }
                    else
                    {
                        WyczyscWybranyButton.IsEnabled = false;
                        WyczyscButton.IsEnabled = false;
                        zapiszButton.IsEnabled = false;
                        otworzButton.IsEnabled = true;
                        nowyButton.IsEnabled = true;
                    }

                    szukanieSkonczone = true;
                    UrzadzeniaDataGridEnable();
                }
                infoLabel.Content = "trwa wyszukiwanie urządzeń";
                infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 180, 180, 180));
                UrzadzeniaDataGridRefresh();
            }
            else
            {
                if (znalezioneUrzadzenia.Count == 0)
                {
                    identyfikujUrzadzeniaButton.IsEnabled = false;
                    urzadzenieCanvas.IsEnabled = false;
                    zapiszButton.IsEnabled = false;
                    WyczyscButton.IsEnabled = false;
                    WyczyscWybranyButton.IsEnabled = false;
                }
                else
                {
                    // Identification is offered only if at least one listed device is not virtual;
                    // a list made only of file or new entries keeps the button disabled.
                    identyfikujUrzadzeniaButton.IsEnabled = false;
                    foreach (Urzadzenie u in znalezioneUrzadzenia)
                    {
                        if (!u.I_am_virtual)
                        {
                            identyfikujUrzadzeniaButton.IsEnabled = true;
                            break;
                        }
                    }

                    if (Urzadzenie.SelectedIndex != -1)
                        zapiszButton.IsEnabled = true;

                    urzadzenieCanvas.IsEnabled = true;
                    WyczyscButton.IsEnabled = true;

                    if (UrzadzeniaDataGrid.SelectedIndex == -1)
                        WyczyscWybranyButton.IsEnabled = false;
                    else
                        WyczyscWybranyButton.IsEnabled = true;
                }

                // Counts down to zero and stays there. At zero the label is blanked on every idle
                // tick.
                if (infoLabelcounterToReset > 0)
                    infoLabelcounterToReset--;

                if (infoLabelcounterToReset == 0)
                {
                    infoLabel.Content = "";
                    infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 180, 180, 180));
                }
            }

            // Runs once per finished search because the flag is cleared at its end. The settings
            // cover is shown or hidden depending on whether a grid row is still selected.
            if (poszukiwacz.FlagaZakonczeniaDzialaniaSafe)
            {
                UrzadzeniaDataGridRefresh();
                TimerToResetInfoStart();
                ProgressBar.Visibility = Visibility.Hidden;
                infoLabel.Content = "szukanie zakończone";
                infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 26, 222, 26));
                SzukajButton.IsEnabled = true;
                StopSzukaniaButton.IsEnabled = false;
                otworzButton.IsEnabled = true;
                nowyButton.IsEnabled = true;

                if (znalezioneUrzadzenia.Count > 0)
                {
                    if (Urzadzenie.SelectedIndex != -1)
                        zapiszButton.IsEnabled = true;
                    
                    WyczyscButton.IsEnabled = true;

                    if (UrzadzeniaDataGrid.SelectedIndex == -1)
                    {
                        WyczyscWybranyButton.IsEnabled = false;
                        ZakrycieUstawienBorder.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        WyczyscWybranyButton.IsEnabled = true;
                        ZakrycieUstawienBorder.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    WyczyscButton.IsEnabled = false;
                    WyczyscWybranyButton.IsEnabled = false;
                    zapiszButton.IsEnabled = false;
                }

                if (znalezioneUrzadzenia.Count > 0)
                    UrzadzeniaDataGridEnable();
                szukanieWToku = false;
                poszukiwacz.FlagaZakonczeniaDzialaniaSafe = false;
            }
            // A one-shot refresh triggered by the stop button or by the end of a search.
            if (szukanieSkonczone)
            {
                szukanieSkonczone = false;
                UrzadzeniaDataGridRefresh();
            }
        }

        /// <summary>
        /// With no file present, the default 1234 is shown and saved. Otherwise the first line of
        /// the file becomes the PIN text, with isInitialized dropped around that assignment to
        /// suppress saving.
        /// </summary>
        private void OdczytajPINuzytkownikaZPliku()
        {
            if(!File.Exists(PINuzytkownikaPath))
            {
                mojKodPin_textBox.Text = "1234";
                ZapiszPINuzytkownikaDoPliku();
            }
            else
            {
                using (StreamReader sr = new StreamReader(PINuzytkownikaPath))
                {
                    isInitialized = false;
                    mojKodPin_textBox.Text = sr.ReadLine();
                    isInitialized = true;
                }
            }
        }
        /// <summary>
        /// Overwrites the file with the current text as a single line. It is skipped while
        /// isInitialized is false.
        /// </summary>
        private void ZapiszPINuzytkownikaDoPliku()
        {
            if (!isInitialized) return;
            using (StreamWriter sw = new StreamWriter(PINuzytkownikaPath))
            {
                sw.WriteLine(mojKodPin_textBox.Text);
            }
        }
        #region Buttonsy z przewijaniem
        /// <summary>
        /// The search refuses to start without a detected programmer, then locks the controls that
        /// could change the list. Each click draws a fresh random 3-byte transmission ID, shares
        /// the found-devices collection with the worker and starts a new thread running
        /// poszukiwacz.Szukaj.
        /// </summary>
        private void szukajButton_Click(object sender, RoutedEventArgs e)
        {
            if(!programatorJestPodlaczony)
            {
                Error_BrakOdpowiedziPuszki();
                return;
            }

            SzukajButton.IsEnabled = false;
            StopSzukaniaButton.IsEnabled = true;
            WyczyscButton.IsEnabled = false;
            identyfikujUrzadzeniaButton.IsEnabled = false;
            nowyButton.IsEnabled = false;
            zapiszButton.IsEnabled = false;
            otworzButton.IsEnabled = false;
            WyczyscWybranyButton.IsEnabled = false;

            UrzadzeniaDataGridDisable();

            ProgressBar.Visibility = Visibility.Visible;
            ZakrycieUstawienBorder.Visibility = Visibility.Visible;

            byte[] idTransmisji = new byte[3];
            new Random().NextBytes(idTransmisji);

            szukanieWToku = true;
            poszukiwacz.IdTransmisji = idTransmisji;
            poszukiwacz.flagaStopu = false;
            poszukiwacz.znalezioneUrzadzenia = znalezioneUrzadzenia;
            watekPoszukiwacza = new Thread(new ThreadStart(poszukiwacz.Szukaj));
            watekPoszukiwacza.Start();
        }

        /// <summary>
        /// Only raises the stop flag under the worker's lock; the thread is not joined. The
        /// remaining button restoration happens in IRQ_Timer_Poszukiwacz once the worker reports it
        /// has finished.
        /// </summary>
        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            lock (poszukiwacz.myLock)
            {
                poszukiwacz.flagaStopu = true;
            }
            StopSzukaniaButton.IsEnabled = false;
            szukanieSkonczone = true;
            ProgressBar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The identification window gets a copy of the current list, so later changes to the
        /// collection do not alter its input. It is shown non-modally with this window disabled,
        /// and IRQ_Timer_IdentyfikacjaWindow collects the result.
        /// </summary>
        private void procesIdentyfikacjiButton_Click(object sender, RoutedEventArgs e)
        {
            if(!programatorJestPodlaczony)
            {
                Error_BrakOdpowiedziPuszki();
                return;
            }

            if (znalezioneUrzadzenia.Count == 0)
                return;

            List<Urzadzenie> lista = new List<Urzadzenie>();
            foreach (Urzadzenie u in znalezioneUrzadzenia)
                lista.Add(u);
            this.IsEnabled = false;
            identyfikacjaWindow = new IdentyfikacjaWindow(lista);
            identyfikacjaWindow.flagaKoncaSafe = false;
            identyfikacjaWindow.Owner = this;
            identyfikacjaWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            identyfikacjaWindow.Show();
        }

        private void wyczyscButton_Click(object sender, RoutedEventArgs e)
        {
            // The selection is dropped before the list is emptied, so nothing keeps pointing at a
            // removed device.
            OdznaczWybraneUrzadzenie();
            znalezioneUrzadzenia.Clear();
            identyfikujUrzadzeniaButton.IsEnabled = false;
            
        }

        /// <summary>
        /// The grid index is read before the selection is reset. With no row selected it is -1, so
        /// RemoveAt throws. The empty catch then leaves the list unchanged, although the label and
        /// the selection indexes have already been reset.
        /// </summary>
        private void WyczyscWybranyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                wybraneUrzadzenieInfoLabel.Content = "Wybrane urządzenie";
                int selectedRow = UrzadzeniaDataGrid.SelectedIndex;
                Models.Urzadzenie.SelectedIndex = -1;
                UrzadzeniaDataGrid.SelectedIndex = -1;
                urzadzeniaDataGridSelectedIndex_Previous = -1;
                znalezioneUrzadzenia.RemoveAt(selectedRow);

                OdznaczWybraneUrzadzenie();
                UrzadzeniaDataGridRefresh();

                identyfikujUrzadzeniaButton.IsEnabled = false;
                // Removing a device may leave only virtual entries, so the identify button is
                // re-evaluated.
                foreach (Urzadzenie u in znalezioneUrzadzenia)
                {
                    if (!u.I_am_virtual)
                    {
                        identyfikujUrzadzeniaButton.IsEnabled = true;
                        break;
                    }
                }
            }
            catch
            {
                
            }
        }
        #endregion

        /// <summary>
        /// A file the loader rejects leaves the screen untouched. On success, the name is read from
        /// the device at Urzadzenie.SelectedIndex, and every configuration view plus the holiday
        /// and astro combos are refreshed the same way as after a PIN-approved read.
        /// </summary>
        private void wczytajKonfiguracjeKontroleraZPlikuButton_Click(object sender, RoutedEventArgs e)
        {
            var OFD = new Microsoft.Win32.OpenFileDialog();
            if (OFD.ShowDialog() == true)
            {
                if(!OdczytajKonfiguracje(OFD.FileName))
                {
                    return;
                }
                
                NazwaTextBox_Inside.Text = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;
                Ustawienia_TabItem.IsSelected = true;
                UrzadzeniaDataGridRefresh();
                UrzadzeniaDataGridEnable();
                ShowDzienUzytkownikaConfiguration();
                ShowPlanDniaConfiguration();
                ShowDniUstawowoWolneConfiguration();
                ShowKonfiguracjaOdbiornikaConfiguration();
                ShowPlanDniaAstroConfiguration();
                for (int i = 0; i < 14; i++) dzienUstawowoWolny[i].Refresh();
                for (int i = 0; i < 6; i++) TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);
            }

        }

        /// <summary>
        /// Adds a default device and selects the new last row. With three devices listed, the new
        /// one lands at index 3 and becomes the grid's selected row.
        /// </summary>
        private void nowyButton_Click(object sender, RoutedEventArgs e)
        {
            Urzadzenie noweUrzadzenie = new Urzadzenie();
            znalezioneUrzadzenia.Add(noweUrzadzenie);
            UrzadzeniaDataGridRefresh();
            UrzadzeniaDataGridEnable();
            Ustawienia_TabItem.IsSelected = true;
            UrzadzeniaDataGrid.SelectedIndex = znalezioneUrzadzenia.Count - 1;
        }
    }
}
