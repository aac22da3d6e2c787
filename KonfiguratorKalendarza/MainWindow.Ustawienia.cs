/*
 * Drives the settings tab of the main window. It loads and saves a device configuration as a text
 * file with one value per line, keeps the four-digit PIN boxes in step with the selected device's
 * PIN bytes, and shows status feedback and message windows. It also builds the day and plan
 * controls on their grids. Reading and writing go through the shared `brama` object and the device
 * at `Models.Urzadzenie.SelectedIndex` in `znalezioneUrzadzenia`, so `OdczytajKonfiguracje` must
 * consume lines in exactly the order `ZapiszKonfiguracje` writes them. Each message or PIN window
 * disables the main window and is shown with `Show`, not `ShowDialog`.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Threading;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Ustawienia Zakładka
        /// <summary>
        /// With no row selected in `UrzadzeniaDataGrid`, opens a file as a new placeholder device;
        /// with a row selected, it hands the whole job to
        /// `wczytajKonfiguracjeKontroleraZPlikuButton_Click`.
        /// </summary>
        private void otworzButton_Click(object sender, RoutedEventArgs e)
        {
            if (UrzadzeniaDataGrid.SelectedIndex == -1) //jeżeli nie jest zaznaczony żaden z wykrytch
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                if (dlg.ShowDialog() == true)
                {
                    string filename = dlg.FileName;

                    // The placeholder is added and selected before the file is read, because
                    // `OdczytajKonfiguracje` writes the name from the file into the entry at
                    // `Models.Urzadzenie.SelectedIndex`.
                    Models.Urzadzenie noweUrzadzenie = new Models.Urzadzenie();//dodajemy wirtualne wykryte 
                    znalezioneUrzadzenia.Add(noweUrzadzenie);
                    UrzadzeniaDataGridRefresh();
                    UrzadzeniaDataGridEnable();
                    UrzadzeniaDataGrid.SelectedIndex = znalezioneUrzadzenia.Count - 1;

                    // A file of another device class, or one that fails to parse, makes
                    // `OdczytajKonfiguracje` return false; the selected entry is then passed to
                    // `WyczyscWybranyButton_Click` and nothing else is refreshed.
                    if (OdczytajKonfiguracje(filename) == false)//odczytaj konfigurację i sprawdź czy się udało
                    {
                        WyczyscWybranyButton_Click(null, null);
                        return;
                    }
                    //połaczenie wirtualnego z wykrytym
                    noweUrzadzenie.Nazwa = znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa;
                    // Setting `Text` raises `NazwaTextBox_Inside_TextChanged`, which also copies
                    // the name into `NazwaNowa` and refreshes the device list.
                    NazwaTextBox_Inside.Text = znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa;

                    Ustawienia_TabItem.IsSelected = true;
                    UrzadzeniaDataGridRefresh();
                    UrzadzeniaDataGridEnable();

                    // The Show methods redraw the views from the values just loaded into `brama`.
                    ShowDzienUzytkownikaConfiguration();
                    ShowPlanDniaConfiguration();
                    ShowDniUstawowoWolneConfiguration();
                    ShowKonfiguracjaOdbiornikaConfiguration();
                    ShowPlanDniaAstroConfiguration();
                    // 14 statutory holiday controls, matching the count built in
                    // `DniUstawowoWolneInit`.
                    for (int i = 0; i < 14; i++)
                    {
                        dzienUstawowoWolny[i].Refresh();
                    }
                    // Six astro events, matching the count built in `PlanTygodniowyAstroInit`.
                    for (int j = 0; j < 6; j++)
                    {
                        TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[j].trybCombo);
                    }
                }
            }
            else//gdy jest zaznaczony 
            {
                wczytajKonfiguracjeKontroleraZPlikuButton_Click(null, null);
            }
        }
        /// <summary>
        /// The default file name comes from the selected device, so
        /// `Models.Urzadzenie.SelectedIndex` must point at an existing entry of
        /// `znalezioneUrzadzenia` when this runs.
        /// </summary>
        private void zapiszButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            dlg.FileName = znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa; // Default file name
            // The dialog appends this extension when the user types a name without one.
            dlg.DefaultExt = "cfg"; // Default file extension

            // Process save file dialog box results
            if (dlg.ShowDialog() == true)//jeżeli wybraliśmy konkretny plik
            {

                // Save document
                ZapiszKonfiguracje(dlg.FileName);
            }
        }
        /// <summary>
        /// Reads the file line by line in a fixed order and returns true on success. The order is
        /// two class bytes, mode index, four relays, T1, T2, name, 14 holiday flags, 14×3 user-day
        /// values, 8×12×4 plan values and 8×6×5 astro values: 2+1+4+2+1+14+42+384+240 = 690 lines.
        /// Fields are assigned as they are read, so a failure partway leaves the earlier ones
        /// already changed.
        /// </summary>
        bool OdczytajKonfiguracje(string pathToConfigFile)
        {
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(pathToConfigFile))
                {
                    byte[] klasaZPliku = new byte[2];
                    // `Convert.ToByte`, `ToInt32` and `ToBoolean` turn a null string into 0 or
                    // false, so a file that ends early yields zeros and falses rather than an
                    // exception at these calls.
                    klasaZPliku[0] = System.Convert.ToByte(sr.ReadLine());
                    klasaZPliku[1] = System.Convert.ToByte(sr.ReadLine());
                    // Both leading lines must equal `Models.Urzadzenie.KlasaByte`, as written by
                    // `ZapiszKonfiguracje`. If either differs, the file is rejected before any
                    // setting is touched.
                    if (!(klasaZPliku[0].Equals(Models.Urzadzenie.KlasaByte[0]) && klasaZPliku[1].Equals(Models.Urzadzenie.KlasaByte[1])))
                    {
                        myMessageBox_Show("Wybrany plik konfiguracyjny należy do innego typu urządzeń.", "Błąd odczytu");
                        return false;
                    }

                    // The combo index is stored as the raw number that `ZapiszKonfiguracje` wrote
                    // from `SelectedIndex`.
                    kalendarzModeCombo.SelectedIndex = Convert.ToInt32(sr.ReadLine());
                    // `Brama.GetStanPrzekaznikaFromString` parses the text that the relay state's
                    // `ToString` wrote when the file was saved.
                    brama.Przekaznik_1 = Brama.GetStanPrzekaznikaFromString(sr.ReadLine());
                    brama.Przekaznik_2 = Brama.GetStanPrzekaznikaFromString(sr.ReadLine());
                    brama.Przekaznik_3 = Brama.GetStanPrzekaznikaFromString(sr.ReadLine());
                    brama.Przekaznik_4 = Brama.GetStanPrzekaznikaFromString(sr.ReadLine());
                    brama.T1 = System.Convert.ToInt32(sr.ReadLine());
                    brama.T2 = System.Convert.ToInt32(sr.ReadLine());
                    
                    // For a virtual device the file name becomes both its name and its pending
                    // name. For a detected device only `NazwaNowa` is set, so the detected `Nazwa`
                    // is kept.
                    if (znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].I_am_virtual)
                    {
                        znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa = sr.ReadLine();
                        znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].NazwaNowa =   znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa;
                    }
                    else
                    {
                        znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].NazwaNowa = sr.ReadLine();
                    }

                    // `bool.ToString` writes "True" or "False", and `Convert.ToBoolean` accepts
                    // these regardless of case.
                    for (int i = 0; i < 14; i++)
                    {
                        brama.DzienUstawowoWolny[i] = System.Convert.ToBoolean(sr.ReadLine());
                    }

                    // Each user day takes three consecutive lines: day, month and the enabled
                    // flag.
                    for (int j = 0; j < 14; j++)
                    {
                        brama.DzienUzytkownika[j].Dzien = Convert.ToInt32(sr.ReadLine());
                        brama.DzienUzytkownika[j].Miesiac = Convert.ToInt32(sr.ReadLine());
                        brama.DzienUzytkownika[j].Wlaczone = Convert.ToBoolean(sr.ReadLine());
                    }

                    // The outer loop runs over the 8 days and the inner one over the 12 events,
                    // the same nesting as the writer; swapping them would read values into the
                    // wrong events.
                    for (int j = 0; j < 8; j++)
                    {
                        for (int k = 0; k < 12; k++)
                        {
                            brama.Plan.dzien[j].zdarzenie[k].Godzina = System.Convert.ToInt32(sr.ReadLine());
                            brama.Plan.dzien[j].zdarzenie[k].Minuta = System.Convert.ToInt32(sr.ReadLine());
                            brama.Plan.dzien[j].zdarzenie[k].Akcja = System.Convert.ToInt32(sr.ReadLine());
                            brama.Plan.dzien[j].zdarzenie[k].Active = System.Convert.ToBoolean(sr.ReadLine());
                        }
                    }

                    for (int j = 0; j < 8; j++)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            // `TrybSeleced` is read first because it picks which `Tryb` entry
                            // receives the hour and minute on the next two lines; the other modes'
                            // times are not in the file and keep their values.
                            brama.PlanAstro.dzien[j].zdarzenie[k].TrybSeleced = System.Convert.ToInt32(sr.ReadLine());
                            brama.PlanAstro.dzien[j].zdarzenie[k].Akcja = System.Convert.ToInt32(sr.ReadLine());
                            brama.PlanAstro.dzien[j].zdarzenie[k].Active = System.Convert.ToBoolean(sr.ReadLine());
                            brama.PlanAstro.dzien[j].zdarzenie[k].Tryb[brama.PlanAstro.dzien[j].zdarzenie[k].TrybSeleced].Godzina = System.Convert.ToInt32(sr.ReadLine());
                            brama.PlanAstro.dzien[j].zdarzenie[k].Tryb[brama.PlanAstro.dzien[j].zdarzenie[k].TrybSeleced].Minuta = System.Convert.ToInt32(sr.ReadLine());
                        }
                    }
                }
            }
            catch
            {
                // Covers any exception inside the block, such as a missing file, a non-numeric
                // line or an out-of-range index, and reports the failure as false.
                myMessageBox_Show("Błąd podczas odczytu pliku konfiguracjnego.", "Błąd odczytu");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the configuration in exactly the order `OdczytajKonfiguracje` reads it; any
        /// change here must be made there too. `StreamWriter` overwrites an existing file.
        /// </summary>
        void ZapiszKonfiguracje(string pathToConfigFile)
        {
            try
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(pathToConfigFile))
                {
                    // The bytes go through the integer overload and are written as decimal
                    // numbers, which `Convert.ToByte` parses back.
                    sw.WriteLine(Models.Urzadzenie.KlasaByte[0]);
                    sw.WriteLine(Models.Urzadzenie.KlasaByte[1]);
                                        
                    sw.WriteLine(kalendarzModeCombo.SelectedIndex.ToString());
                    sw.WriteLine(brama.Przekaznik_1.ToString());
                    sw.WriteLine(brama.Przekaznik_2.ToString());
                    sw.WriteLine(brama.Przekaznik_3.ToString());
                    sw.WriteLine(brama.Przekaznik_4.ToString());
                    sw.WriteLine(brama.T1.ToString());
                    sw.WriteLine(brama.T2.ToString());
                    // `Nazwa` is written, not `NazwaNowa`. On reading, the value lands in `Nazwa`
                    // or `NazwaNowa` depending on whether the device is virtual.
                    sw.WriteLine(znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa);

                    //dni ustawowo wolne
                    for (int i = 0; i < 14; i++)
                    {
                        sw.WriteLine(brama.DzienUstawowoWolny[i].ToString());                        
                    }

                    //dni użytkownika
                    for (int j = 0; j < 14; j++)
                    {
                        sw.WriteLine(brama.DzienUzytkownika[j].Dzien.ToString());
                        sw.WriteLine(brama.DzienUzytkownika[j].Miesiac.ToString());
                        sw.WriteLine(brama.DzienUzytkownika[j].Wlaczone.ToString());
                    }

                    //dni tygodnia plan dnia
                    for (int j = 0; j < 8; j++)
                    {
                        for (int k = 0; k < 12; k++)
                        {
                            sw.WriteLine(brama.Plan.dzien[j].zdarzenie[k].Godzina.ToString());
                            sw.WriteLine(brama.Plan.dzien[j].zdarzenie[k].Minuta.ToString());
                            sw.WriteLine(brama.Plan.dzien[j].zdarzenie[k].Akcja.ToString());
                            sw.WriteLine(brama.Plan.dzien[j].zdarzenie[k].Active.ToString());
                        }
                    }

                    //dni tygodnia Astro
                    for (int j = 0; j < 8; j++)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            sw.WriteLine(brama.PlanAstro.dzien[j].zdarzenie[k].TrybSeleced.ToString());
                            sw.WriteLine(brama.PlanAstro.dzien[j].zdarzenie[k].Akcja.ToString());
                            sw.WriteLine(brama.PlanAstro.dzien[j].zdarzenie[k].Active.ToString());
                            // Only the time of the currently selected mode is saved, indexed by
                            // the `TrybSeleced` value written two lines earlier.
                            sw.WriteLine(brama.PlanAstro.dzien[j].zdarzenie[k].Tryb[brama.PlanAstro.dzien[j].zdarzenie[k].TrybSeleced].Godzina.ToString());
                            sw.WriteLine(brama.PlanAstro.dzien[j].zdarzenie[k].Tryb[brama.PlanAstro.dzien[j].zdarzenie[k].TrybSeleced].Minuta.ToString());
                        }
                    }
                }
            }
            catch
            {
                // Errors are only reported; no result reaches the caller, and a write that fails
                // partway can leave a shortened file.
                myMessageBox_Show("Błąd podczas zapisu obecnej konfiguracji do pliku.", "Błąd zapisu");
            }
        }

        /// <summary>
        /// The pattern matches any non-digit character, so setting `Handled` blocks such input:
        /// typing "7" passes and typing "a" is dropped.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Joins the four PIN bytes into one string: pin {1,2,0,7} gives "1207". Setting
        /// `nowyPin_textBox.Text` raises its `TextChanged` handler, which splits the digits back
        /// into `nowyPin`.
        /// </summary>
        private void PrzepiszPINzUrzadzeniaDoTextBoxow(Models.Urzadzenie dev)
        {
            pin_textBox.Text = dev.pin[0].ToString() + dev.pin[1].ToString() + dev.pin[2].ToString() + dev.pin[3].ToString();
            nowyPin_textBox.Text = dev.nowyPin[0].ToString() + dev.nowyPin[1].ToString() + dev.nowyPin[2].ToString() + dev.nowyPin[3].ToString();
        }
        /// <summary>
        /// Pads short input with trailing zeros: "12" becomes "1200", and the resulting
        /// `TextChanged` stores the digits 1, 2, 0, 0.
        /// </summary>
        private void mojKodPin_textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            mojKodPin_textBox.Text = mojKodPin_textBox.Text.PadRight(4,'0');
        }
        private void nowyPin_textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            nowyPin_textBox.Text = nowyPin_textBox.Text.PadRight(4, '0');
        }

        /// <summary>
        /// Keeps the box at four characters at most and splits the parsed number into one digit per
        /// byte. For example, "0425" parses to 425 and gives 425/1000=0, 425%1000/100=4,
        /// 425%100/10=2, 425%10=5.
        /// </summary>
        private void mojKodPin_textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (mojKodPin_textBox.Text.Length > 4)
            {
                mojKodPin_textBox.Text = mojKodPin_textBox.Text.Substring(0, 4);
                // Assigning a shorter `Text` moves the caret, so it is put back at the end to let
                // typing continue naturally.
                mojKodPin_textBox.SelectionStart = mojKodPin_textBox.Text.Length;
                mojKodPin_textBox.SelectionLength = 0;
            }
            int value = 0;
            if (int.TryParse(mojKodPin_textBox.Text, out value))
            {
                // Guards against there being no selected device. `ZapiszPINuzytkownikaDoPliku` is
                // still called after a successful parse even when the guard fails.
                if (Models.Urzadzenie.SelectedIndex >= 0 && znalezioneUrzadzenia.Count > 0)
                {
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[0] = (byte)(value / 1000);
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[1] = (byte)((value % 1000) / 100);
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[2] = (byte)((value % 100) / 10);
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[3] = (byte)((value % 10) / 1);
                }
                ZapiszPINuzytkownikaDoPliku();
            }
            else
            {
                // Text that does not parse, including an empty box, is cleared and the PIN zeroed.
                // Clearing raises `TextChanged` once more only if the text was not already empty,
                // so this ends after one extra pass.
                mojKodPin_textBox.Text = string.Empty;
                if (Models.Urzadzenie.SelectedIndex >= 0 && znalezioneUrzadzenia.Count > 0)
                {
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[0] = 0;
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[1] = 0;
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[2] = 0;
                    znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].pin[3] = 0;
                }
            }
        }

        /// <summary>
        /// Same digit split as the handler above, but it does not call
        /// `ZapiszPINuzytkownikaDoPliku`.
        /// </summary>
        private void nowyPin_textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Returns while the field is still null, which can happen if the event is raised
            // before the control field is assigned.
            if (this.nowyPin_textBox == null)
            {
                return;
            }
            if (nowyPin_textBox.Text.Length > 4)
            {
                nowyPin_textBox.Text = nowyPin_textBox.Text.Substring(0, 4);
                nowyPin_textBox.SelectionStart = nowyPin_textBox.Text.Length;
                nowyPin_textBox.SelectionLength = 0;
            }
            // This guard comes before parsing, so with no device selected even non-numeric text
            // stays in the box.
            if ((Models.Urzadzenie.SelectedIndex < 0) || (znalezioneUrzadzenia.Count == 0))
                return;
            int value = 0;
            if (int.TryParse(nowyPin_textBox.Text, out value))
            {
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[0] = (byte)(value / 1000);
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[1] = (byte)((value % 1000) / 100);
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[2] = (byte)((value % 100) / 10);
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[3] = (byte)((value % 10) / 1);
            }
            else
            {
                nowyPin_textBox.Text = string.Empty;
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[0] = 0;
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[1] = 0;
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[2] = 0;
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].nowyPin[3] = 0;
            }
        }
        #endregion

        /// <summary>
        /// Disables the main window and shows the PIN window without blocking. The caller does not
        /// get the PIN from this method, and the main window stays disabled until something sets
        /// `IsEnabled` back.
        /// </summary>
        public void SpytajUzytkownikaOkodPIN()
        {
            this.IsEnabled = false;
            pinWindow = new WpfStyle.PINWindow();
            pinWindow.IsClosed = false;
            pinWindow.Owner = this;
            pinWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            pinWindow.Show();
        }
        /// <summary>
        /// Each call replaces the `dialogBoxWindow` reference with a new window, owned by and
        /// centred on this one; `Show` returns at once.
        /// </summary>
        public void myDialogBox_Show(string question, string title)
        {
            this.IsEnabled = false;

            dialogBoxWindow = new WpfStyle.MyDialogBox(title, question);
            dialogBoxWindow.flagaKoncaSafe = false;
            dialogBoxWindow.Owner = this;
            dialogBoxWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dialogBoxWindow.Show();
        }
        /// <summary>
        /// Used by every error path in this file. Like `myDialogBox_Show`, it disables the main
        /// window and replaces the `messageBoxWindow` reference on every call.
        /// </summary>
        public void myMessageBox_Show(string description, string title)
        {
            this.IsEnabled = false;

            messageBoxWindow = new WpfStyle.MyMessageBox(title, description);
            messageBoxWindow.flagaKoncaSafe = false;
            messageBoxWindow.Owner = this;
            messageBoxWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            messageBoxWindow.Show();
        }

        /// <summary>
        /// Reports this error exactly like the no-response error.
        /// </summary>
        public void Error_BladKonfiguracjiPuszki()// opis błędu 
        {
            Error_BrakOdpowiedziPuszki();
        }

        /// <summary>
        /// Restarts the label reset counter, shows a red status and opens the message window. This
        /// also disables the main window through `myMessageBox_Show`.
        /// </summary>
        public void Error_BrakOdpowiedziPuszki()// opis błędu 
        {
            TimerToResetInfoStart();
            infoLabel.Content = "błąd konfiguratora";
            infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 77, 77));

            myMessageBox_Show("Błąd połączenia z konfiguratorem. Sprawdź czy konfigurator został poprawnie połączony z komputerem. Jeżeli problem będzie się powtarzał odłącz przewód USB od komputera, połącz ponownie po 15 sekundach i spróbuj ponownie", "Błąd połączenia z konfiguratorem");
        }

        public void Error_UrzadzenieNieOdpowiedzialo()// opis błędu 
        {
            TimerToResetInfoStart();
            infoLabel.Content = "urządzenie nie odpowiedziało";
            infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 77, 77));

            myMessageBox_Show("Błąd połączenia z urządzeniem. Sprawdź czy urządzenie nie zostało odłączone od zasilania lub jesteś od niego zbyt daleko", "Błąd połączenia z urządzeniem");

        }
        public void Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo()// opis błędu 
        {
            TimerToResetInfoStart();
            infoLabel.Content = "urządzenie nie odpowiedziało";
            infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 77, 77));

            myMessageBox_Show("Błąd połączenia z urządzeniem. Sprawdź czy urządzenie nie zostało odłączone od zasilania lub jesteś od niego zbyt daleko lub wprowadzone hasło jest nieprawidłowe", "Błąd połączenia z urządzeniem lub niepoprawne hasło");

        }

        /// <summary>
        /// Sets a green status without opening a message window, so the main window stays enabled.
        /// </summary>
        public void Success()
        {
            TimerToResetInfoStart();
            infoLabel.Content = "komenda została wykonana pomyślnie";
            infoLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 26, 222, 26));
        }

        /// <summary>
        /// Only loads the counter with 50; the label is not reset here.
        /// </summary>
        public void TimerToResetInfoStart()
        {
            infoLabelcounterToReset = 50;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The flag is set after the base `OnClosed` has run.
            IsClosed = true;
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MinimalizeButton_Click(object sender, RoutedEventArgs e)
        {
            // For a `Window`, `GetWindow(this)` returns the window itself, so this minimizes the
            // main window.
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        #region Init i reset poszczególnych wykazów
        /// <summary>
        /// Binds the grid directly to the device list and starts with no row selected.
        /// `otworzButton_Click` uses that empty selection to choose between its two branches.
        /// </summary>
        void UrzadzeniaDataGridInit()
        {
            UrzadzeniaDataGrid.ItemsSource = znalezioneUrzadzenia;
            UrzadzeniaDataGrid.SelectedIndex = -1;
        }

        /// <summary>
        /// Lays out 14 user-day controls in two rows of seven at x = 25 + (i % 7) × 34. For
        /// example, i = 9 gives column 2, x = 93, and the second row, y = 240. `PokazNaGridzie`
        /// takes y before x.
        /// </summary>
        void DniUzytkownikaInit()
        {
            for (int i = 0; i < 14; i++)
            {
                dzienUzytkownika[i] = new DzienUzytkownika(i);
                int x = 25 + (i % 7) * 34;
                int y;
                if (i < 7)
                {
                    y = 38;
                }
                else
                {
                    y = 240;
                }
                dzienUzytkownika[i].PokazNaGridzie(y, x, DniUzytkownikaGrid);
                dzienUzytkownika[i].Identyfikator = i;
                dzienUzytkownika[i].DzienUzytkownikaClickDelegate += new DzienUzytkownika.ClickDelegate(DzienUzytkownikaComboChange);
                dzienUzytkownika[i].MiesiacUzytkownikaClickDelegate += new DzienUzytkownika.ClickDelegate(MiesiacUzytkownikaComboChange);
                dzienUzytkownika[i].DzienUzytkownikaOnOffClickDelegate += new DzienUzytkownika.ClickDelegate(OnOffUzytkownikaComboChange);
            }
        }

        /// <summary>
        /// Same layout as the user days, but each row sits 20 higher: the y values 30 and 240
        /// become 10 and 220. For example, i = 3 lands at x = 127, y = 10.
        /// </summary>
        void DniUstawowoWolneInit()
        {
            for (int i = 0; i < 14; i++)
            {
                dzienUstawowoWolny[i] = new DzienUstawowoWolny(i);
                int x = 25 + (i % 7) * 34;
                int y;
                if (i < 7)
                {
                    y = 30;
                }
                else
                {
                    y = 240;
                }
                y -= 20;
                dzienUstawowoWolny[i].PokazNaGridzie(y, x, DniUstawowoWolneGrid);
                dzienUstawowoWolny[i].Identyfikator = i;
                dzienUstawowoWolny[i].DzienUstawowoWolnyOnOffClickDelegate += new DzienUstawowoWolny.ClickDelegate(OnOffDniUstawowoWolneComboChange);

            }
        }

        /// <summary>
        /// Places 12 events in two rows of six at x = 25 + (i % 6) × 34; i = 7 gives x = 59, y =
        /// 241. Calling this twice without `PlanTygodniowyReset` in between would subscribe every
        /// handler twice.
        /// </summary>
        void PlanTygodniowyInit()
        {
            for (int i = 0; i < 12; i++)
            {
                int x = 25 + (i % 6) * 34;
                int y;
                if (i < 6)
                {
                    y = 39;    //wlasciwa dla zwyklej
                }
                else
                {
                    y = 241;
                }
                planDnia.ZdarzeniePlanuDnia[i].PokazNaGridzie(y, x, PlanGridZdarzenia);
                planDnia.ZdarzeniePlanuDnia[i].GodzinaSelectionChangeDelegate += new ZdarzeniePlanuDniaViewModel.ClickDelegate(GodzinaSelectionChange);
                planDnia.ZdarzeniePlanuDnia[i].MinutaSelectionChangeDelegate += new ZdarzeniePlanuDniaViewModel.ClickDelegate(MinutaSelectionChange);
                planDnia.ZdarzeniePlanuDnia[i].AkcjaSelectionChangeDelegate += new ZdarzeniePlanuDniaViewModel.ClickDelegate(AkcjaSelectionChange);
                planDnia.ZdarzeniePlanuDnia[i].ZdarzenieDniaPlanuOnOffClickDelegate += new ZdarzeniePlanuDniaViewModel.ClickDelegate(PlanDniaZdarzenieCheckedChange);
            }
        }
        /// <summary>
        /// Undoes `PlanTygodniowyInit`. Removing a newly created delegate works because delegates
        /// compare equal when their target and method match.
        /// </summary>
        void PlanTygodniowyReset()
        {
            for (int i = 0; i < 12; i++)
            {
                planDnia.ZdarzeniePlanuDnia[i].UsunZGridu(PlanGridZdarzenia);
                planDnia.ZdarzeniePlanuDnia[i].GodzinaSelectionChangeDelegate -= new ZdarzeniePlanuDniaViewModel.ClickDelegate(GodzinaSelectionChange);
                planDnia.ZdarzeniePlanuDnia[i].MinutaSelectionChangeDelegate -= new ZdarzeniePlanuDniaViewModel.ClickDelegate(MinutaSelectionChange);
                planDnia.ZdarzeniePlanuDnia[i].AkcjaSelectionChangeDelegate -= new ZdarzeniePlanuDniaViewModel.ClickDelegate(AkcjaSelectionChange);
                planDnia.ZdarzeniePlanuDnia[i].ZdarzenieDniaPlanuOnOffClickDelegate -= new ZdarzeniePlanuDniaViewModel.ClickDelegate(PlanDniaZdarzenieCheckedChange);
            }
        }

        /// <summary>
        /// Six astro events in a single row at y = 39 with x = 2 + 41 × i, so i = 5 gives x = 207.
        /// They share `PlanGridZdarzenia` and row 39 with the first row of the regular plan.
        /// </summary>
        void PlanTygodniowyAstroInit() // mimo, że Astro, to metoda zwyczajowo nazywa się trochę inaczej
        {
            for (int i = 0; i < 6; i++)
            {
                int x = 2 + 41*(i);
                planDniaAstro.ZdarzeniePlanuDnia[i].PokazNaGridzie(39, x, PlanGridZdarzenia);
                planDniaAstro.ZdarzeniePlanuDnia[i].TrybSelectionChangeDelegate += new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(TrybAstroSelectionChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].AkcjaSelectionChangeDelegate += new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(AkcjaAstroSelectionChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].ZdarzenieDniaPlanuOnOffClickDelegate += new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(PlanDniaZdarzenieAstroCheckedChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].GodzComboTrybChangeDelegate += new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(GodzAstroSelectionChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].MinComboTrybChangeDelegate += new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(MinAstroSelectionChange);
            }
        }

        /// <summary>
        /// Undoes `PlanTygodniowyAstroInit`: the controls come off the grid and all five handlers
        /// are removed.
        /// </summary>
        void PlanTygodniowyAstroReset() // mimo, że Astro, to metoda zwyczajowo nazywa się trochę inaczej
        {
            for (int i = 0; i < 6; i++)
            {
                planDniaAstro.ZdarzeniePlanuDnia[i].UsunZGridu(PlanGridZdarzenia);
                planDniaAstro.ZdarzeniePlanuDnia[i].TrybSelectionChangeDelegate -= new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(TrybAstroSelectionChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].AkcjaSelectionChangeDelegate -= new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(AkcjaAstroSelectionChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].ZdarzenieDniaPlanuOnOffClickDelegate -= new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(PlanDniaZdarzenieAstroCheckedChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].GodzComboTrybChangeDelegate -= new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(GodzAstroSelectionChange);
                planDniaAstro.ZdarzeniePlanuDnia[i].MinComboTrybChangeDelegate -= new ZdarzeniePlanuDniaAstroViewModel.ClickDelegate(MinAstroSelectionChange);
            }
        }

        /// <summary>
        /// Builds the strings "00" to "59", so each item's index equals its number. Both combos
        /// share the one array and start at "00".
        /// </summary>
        void KonfiguracjaOdbiornikaInit()
        {
            string[] source = new string[60];
            for (int i = 0; i < 60; i++)
            {
                source[i] = i.ToString("00");
            }

            t1Combo.ItemsSource = source;
            t2Combo.ItemsSource = source;
            t1Combo.SelectedIndex = 0;
            t2Combo.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// Returns early while the device list is missing or empty. Otherwise it assumes
        /// `Models.Urzadzenie.SelectedIndex` points at an existing entry.
        /// </summary>
        private void NazwaTextBox_Inside_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (znalezioneUrzadzenia == null)
            {
                return;
            }
            if (znalezioneUrzadzenia.Count == 0)
            {
                return;
            }
            // Cuts the text to `Models.Urzadzenie.nazwaMaxLength` characters and puts the caret
            // back at the end. The reassignment raises this handler again with text that is
            // already short enough.
            if (NazwaTextBox_Inside.Text.Length > Models.Urzadzenie.nazwaMaxLength)
            {
                NazwaTextBox_Inside.Text = NazwaTextBox_Inside.Text.Substring(0, Models.Urzadzenie.nazwaMaxLength);
                NazwaTextBox_Inside.SelectionStart = NazwaTextBox_Inside.Text.Length;
                NazwaTextBox_Inside.SelectionLength = 0;
            }

            // A virtual device has no detected name to keep, so its `Nazwa` follows the box
            // directly and the info label is updated with its ID and name.
            if (znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].I_am_virtual)
            {
                znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa = NazwaTextBox_Inside.Text;
                wybraneUrzadzenieInfoLabel.Content = znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].ID + "      " + znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].Nazwa;
            }

            // `NazwaNowa` is updated for every device, and the pending-settings text and the
            // device list are refreshed to show it.
            znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].NazwaNowa = NazwaTextBox_Inside.Text;
            DoWyslaniaUstawienia_TextBox.Text = znalezioneUrzadzenia[Models.Urzadzenie.SelectedIndex].GetShortDescription(true);
            UrzadzeniaDataGridRefresh();
        }
    }
}
