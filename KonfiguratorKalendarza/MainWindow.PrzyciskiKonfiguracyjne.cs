/*
 * Handles the configuration buttons of the main window that talk to the selected calendar
 * controller through an HID transmitter. Each operation opens a fresh HumanInterfaceDevice and
 * walks the same chain: tune the radio, turn encryption off, load the packet-sending radio
 * registers, set the wake-up timeout, wake the device, load the service radio registers and set
 * the working timeout. Some operations then turn on encryption with a random key before the one
 * command they exist for, and switch it back off in a finally block. Every step returns a
 * RezultatFunkcji, and the first result other than Sukces shows an error dialog and ends the
 * operation, so Success() is reached only when the whole chain passed. Most operations target
 * znalezioneUrzadzenia[Urzadzenie.SelectedIndex], so the grid selection and the found-device list
 * are shared state that must stay consistent during a call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using UrzadzenieHID;
using KonfiguratorKalendarza.Models;
using System.IO;
using Microsoft.Win32;
using System.Resources;
using System.Text;
using System.Security.Cryptography;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Przyciski konfiguracyjne
        #region radiowe
        
        /// <summary>
        /// Puts the selected controller into remote-removal mode. The prompt asking the user to
        /// press a key on the remote comes only after UsunPilota has succeeded, so the user presses
        /// the key after the controller has already accepted the command.
        /// </summary>
        private void RemoveRemoteButton_Click(object sender, RoutedEventArgs e)
        {
            // Selection is checked first because every later step indexes znalezioneUrzadzenia
            // with Urzadzenie.SelectedIndex. A negative index or an empty list would otherwise
            // throw instead of showing this message.
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            { MessageBox.Show("Brak wybranego urzadzenia!"); return; }

            // A new HID handle is built for each operation from VendorID and ProductID. If Connect
            // fails, nothing is sent and the else branch reports the device as not responding.
            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                // The whole chain sits in try so that the finally block runs WylaczSzyfrowanie on
                // every exit. That includes each early return below and any exception thrown by a
                // step.
                try
                {
                    // ZmienRadio tunes to Prestizja_MHz before any register or device command is
                    // sent. A failure here is a configuration error and nothing has reached the
                    // controller yet.
                    var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // Encryption is switched off for the device before the packet registers are
                    // loaded. A failure at this step is reported as a password-access problem, not
                    // as a plain configuration error.
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return;
                    }

                    // Loads RejestryRadiaWysylanieJakoPakiet into the registers. This is the
                    // setting under which the wake-up call below is sent.
                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // The wake-up timeout must be in place before WybudzUrzadzenie, the step that
                    // waits for the device to answer. It is swapped for ReadingTimeOut_ms once the
                    // device has answered, so each phase runs under its own timeout.
                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // Wakes the selected controller. If it does not answer, the method stops here
                    // with the not-responding error and the service registers are never loaded.
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }

                    // Once the device is awake, the registers are switched to
                    // konfiguracjaRadiaSerwisowa, which is used for the encryption setup and the
                    // command that follow.
                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.ReadingTimeOut_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // A fresh 4-byte key from the cryptographic generator is drawn on each call
                    // and handed to WlaczSzyfrowanie, so every button press works with its own
                    // key.
                    RandomNumberGenerator rnd = RandomNumberGenerator.Create();
                    Byte[] klucz = new Byte[4];
                    rnd.GetBytes(klucz);
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(nadajnik, klucz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // UsunPilota is the command this handler exists for. Its failure is reported
                    // as the device not responding.
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].UsunPilota(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }
                }
                finally
                {
                    // Runs whether the chain finished or returned early, so the device is not left
                    // with encryption on. It also runs when a step failed before encryption was
                    // ever enabled. Its result is not checked, so an error here does not change
                    // what the user is shown.
                    znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }
            // Reached only when the try block completed without an early return, because every
            // failure path returns before this line.
            myMessageBox_Show("Wciśnij dowolny klawisz pilota, którego chcesz usunąć z kontrolera.", "Usuwanie pilota");
            Success();
        }

        /// <summary>
        /// Removes every remote from the selected controller after the user has confirmed it. There
        /// is no selection check here, so callers must make sure Urzadzenie.SelectedIndex points
        /// into znalezioneUrzadzenia. It follows the same chain as RemoveRemoteButton_Click and
        /// ends with UsunWszystkiePiloty.
        /// </summary>
        private void RemoveAllRemotes()
        {
            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                try
                {
                    var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return;
                    }

                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }

                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // The working timeout here is the fixed value 3500, not the
                    // Urzadzenie.ReadingTimeOut_ms used by the other operations in this file.
                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, 3500);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    RandomNumberGenerator rnd = RandomNumberGenerator.Create();
                    Byte[] klucz = new Byte[4];
                    rnd.GetBytes(klucz);
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(nadajnik, klucz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // UsunWszystkiePiloty is the final command. A failure is reported as the
                    // device not responding, and the finally block still switches encryption off.
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].UsunWszystkiePiloty(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }
                }
                finally
                {
                    znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }
            // Unlike single removal, no prompt follows, so Success() is the only feedback on
            // completion.
            Success();
        }

        /// <summary>
        /// Does not remove anything itself. It checks the selection and asks the user for
        /// confirmation, leaving the removal to RemoveAllRemotes.
        /// </summary>
        private void RemoveAllRemotesButton_Click(object sender, RoutedEventArgs e)
        {
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            {
                myMessageBox_Show("Brak wybranego urzadzenia!", "Błąd");
                return;
            }

            // The flag is set before the dialog appears, so it is already true when the user's
            // answer is handled.
            CzekajNaPotwierdzenieUsunieciaWszystkichPilotow = true;
            myDialogBox_Show(
                "Po wykonaniu tej operacji zostaną usunięte WSZYSTKIE zarejestrowane piloty w kontrolerze kalendarz. Czy chcesz kontynuować?",
                "Ostrzeżenie");
        }

        /// <summary>
        /// Reads how many remotes the controller has registered and shows the number. For example,
        /// a count of 3 gives "Liczba zarejestrowanych w kontrolerze pilotów: 3".
        /// </summary>
        private void GetRemotesCount_Click(object sender, RoutedEventArgs e)
        {
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            { MessageBox.Show("Brak wybranego urzadzenia!"); return; }

            // Assigned only through the out parameter of OdczytajLiczbeWgranychPilotow. Every path
            // that would skip that call returns first, so the value is always set when the message
            // is built.
            Int32 liczbaPIlotow;

            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                try
                {
                    var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return;
                    }

                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }

                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.ReadingTimeOut_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    RandomNumberGenerator rnd = RandomNumberGenerator.Create();
                    Byte[] klucz = new Byte[4];
                    rnd.GetBytes(klucz);
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(nadajnik, klucz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // The count is read under the encryption just enabled. Any failure returns
                    // before the message, so a count is never shown from a failed read.
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].OdczytajLiczbeWgranychPilotow(nadajnik, out liczbaPIlotow);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }
                }
                finally
                {
                    znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }
            // Shown after the finally block has already run, so encryption is off by the time the
            // user sees the number.
            myMessageBox_Show("Liczba zarejestrowanych w kontrolerze pilotów: " + liczbaPIlotow,
"Liczba pilotów");
            Success();
        }
        /// <summary>
        /// Shows the controller clock only when GetActualDateAndStatus returns true; otherwise
        /// nothing is shown here. Minutes, day, month and year are padded to two digits but the
        /// hour is not. For example, 9, 5, 3, 7 and 24 display as "9:05   03.07.24r.", while a
        /// four-digit year such as 2024 is left as is.
        /// </summary>
        private void GetDate_Click(object sender, RoutedEventArgs e)
        {
            Int32 godzina;
            Int32 minuta;
            Int32 dzien;
            Int32 miesiac;
            Int32 rok;
            bool dataPewna;

            if (GetActualDateAndStatus(out godzina, out minuta, out dzien, out miesiac, out rok, out dataPewna))
            {
                myMessageBox_Show(
                    "Aktualna Godzina i Data Kontrolera Kalendarz:" + Environment.NewLine +
                    godzina.ToString() + ":" + minuta.ToString().PadLeft(2, '0') + "   " +
                    dzien.ToString().PadLeft(2, '0') + "." + miesiac.ToString().PadLeft(2, '0') + "." +
                    rok.ToString().PadLeft(2, '0') + "r.",
                    "Data kontrolera"
                    );
            }

        }
        /// <summary>
        /// Uses the same GetActualDateAndStatus call as GetDate_Click but reports only dataPewna.
        /// True means the controller is receiving GPS data and false means it is not. If the call
        /// itself returns false, neither message appears.
        /// </summary>
        private void GetGPSStatus_Click(object sender, RoutedEventArgs e)
        {
            Int32 godzina;
            Int32 minuta;
            Int32 dzien;
            Int32 miesiac;
            Int32 rok;
            bool dataPewna;

            if (GetActualDateAndStatus(out godzina, out minuta, out dzien, out miesiac, out rok, out dataPewna))
            {
                if (dataPewna)
                {
                    myMessageBox_Show(
                        "Aktualnie kontroler kalendarz otrzymuje dane z modułu GPS.",
                        "Status GPS kontrolera"
                        );
                }
                else
                {
                    myMessageBox_Show(
                        "Aktualnie kontroler kalendarz nie otrzymuje danych z modułu GPS.",
                        "Status GPS kontrolera"
                        );
                }
            }

        }
        #endregion

        // wykonaj całą procedurę ustawienia, odczytu, zapisu nazwy

        private void OdczytajNazweButton_Click(object sender, RoutedEventArgs e)
        {
            // The work is done in the public OdczytajNazweUrzadzenia, which can also be called
            // without a click.
            OdczytajNazweUrzadzenia();
        }

        private void ZapiszNazweButton_Click(object sender, RoutedEventArgs e)
        {
            ZapiszNazweUrzadzenia();
        }
        
        /// <summary>
        /// Reads the controller name through the same wake-up chain, but without turning encryption
        /// on and without a try/finally. Encryption is switched off with
        /// WylaczSzyfrowanieTransmisji instead of the device's WylaczSzyfrowanie.
        /// </summary>
        public void OdczytajNazweUrzadzenia()
        {
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            { MessageBox.Show("Brak wybranego urzadzenia!"); return; }
            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                    return;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.ReadingTimeOut_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }



                // No name is returned here, so the grid refresh that follows is how the result
                // reaches the screen.
                wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].OdczytajNazweUrzadzenia(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return;
                }
                // The refresh reads the shared device list. It runs under poszukiwacz.myLock so it
                // cannot overlap other code that takes the same lock.
                lock (poszukiwacz.myLock)
                    this.UrzadzeniaDataGridRefresh();
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }
            Success();
        }
        /// <summary>
        /// Writes the name to the controller using the same chain as reading it, except that the
        /// final timeout is WritingTimeOut_ms.
        /// </summary>
        public void ZapiszNazweUrzadzenia()
        {
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            { MessageBox.Show("Brak wybranego urzadzenia!"); return; }

            
               
            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                    return;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }


                wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.WritingTimeOut_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                // A failing ZapiszNazwe is reported as a password-access problem rather than as a
                // silent device.
                wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ZapiszNazwe(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                    return;
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }
            Success();
        }
        /// <summary>
        /// Wakes the selected controller and asks it to answer with OdezwijSie. Only SelectedIndex
        /// is checked here, not whether znalezioneUrzadzenia is empty, so the index must already be
        /// valid for the list.
        /// </summary>
        public void PobudzUrzadzenie()
        {
            if (Urzadzenie.SelectedIndex < 0)
            { MessageBox.Show("Brak wybranego urzadzenia!"); return; }
            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                    return;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.ReadingTimeOut_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return;
                }

                wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].OdezwijSie(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return;
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }
            Success();
        }

        /// <summary>
        /// Runs the same procedure for a device passed in rather than the grid selection, and
        /// returns whether it finished. Error dialogs and Success() are still shown, so callers get
        /// both the UI messages and the bool. A null urzadzenie would throw only at
        /// WybudzUrzadzenie, after the radio setup steps have already run.
        /// </summary>
        public bool PobudzUrzadzenie(Urzadzenie urzadzenie)
        {
            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return false;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                    return false;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return false;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return false;
                }

                wynik = urzadzenie.WybudzUrzadzenie(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return false;
                }

                wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return false;
                }

                wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.ReadingTimeOut_ms);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_BladKonfiguracjiPuszki();
                    return false;
                }

                wynik = urzadzenie.OdezwijSie(nadajnik);
                if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                {
                    Error_UrzadzenieNieOdpowiedzialo();
                    return false;
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return false;
            }
            Success();
            return true;
        }

        /// <summary>
        /// Odczytuje nastawy urządzenia zaznaczonego w DataGridzie i
        /// wyświetla je w zakładce Ustawienia lub wyświetla informacje o błędzie
        /// </summary>
        /// <returns>Jeśli odczytanie ustawień powiodło się, to wynik będzie true, a jeśli nie, to false.</returns>
        /// <remarks>
        /// Co zrobić żeby zwróciło błąd?
        /// - nie wykrywać nadajnika
        /// - nie wykryć dostępu do hasła.
        /// Na ekranie powinien wyskoczyć komunikat.
        /// </remarks>
        public bool OdczytajNastawyUrzadzenia()
        {
            // Returning false on a missing selection lets callers tell this case apart from
            // success, in addition to the message box.
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            { MessageBox.Show("Brak wybranego urzadzenia!"); return false; }

            HumanInterfaceDevice nadajnik = new HumanInterfaceDevice(VendorID, ProductID);
            if (nadajnik.Connect())
            {
                try
                {
                    var wynik = ObslugaPuszki.UstawieniaPuszki.ZmienRadio(nadajnik, ObslugaPuszki.RejestryPuszki.Radio.Prestizja_MHz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return false;
                    }

                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.SearchingTimeOutWybudzanie_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    wynik = ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(nadajnik, Urzadzenie.konfiguracjaRadiaSerwisowa);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    wynik = ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(nadajnik, Urzadzenie.ReadingTimeOut_ms);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    // Each settings read gets its own 4-byte random key. The finally block below
                    // turns encryption off again on every exit.
                    RandomNumberGenerator rnd = RandomNumberGenerator.Create();
                    Byte[] klucz = new Byte[4];
                    rnd.GetBytes(klucz);
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(nadajnik, klucz);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    // OdczytajNastawy and then OdczytajNazweUrzadzenia both run under the
                    // encryption just enabled. If either fails, false is returned and the settings
                    // tab is left untouched.
                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].OdczytajNastawy(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    wynik = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].OdczytajNazweUrzadzenia(nadajnik);
                    if (wynik != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    // Within the try block, NazwaNowa is seeded from nazwa. After Success() it is
                    // set again from Nazwa before being copied into the text box, so the text box
                    // shows the Nazwa value.
                    znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nazwa;

                }
                finally
                {
                    znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(nadajnik);
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return false;
            }
            // The UI updates below run only after the finally block has switched encryption off
            // and every step has passed.
            Success();

            // Exactly one of the two plan-send buttons ends up enabled: Godzinowy enables
            // WyslijPlanGodzButton, and every other mode enables WyslijPlanAstroButton.
            if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Tryb == TrybKalendarza.Godzinowy)
            {
                WyslijPlanGodzButton.IsEnabled = true;
                WyslijPlanAstroButton.IsEnabled = false;
            }
            else
            {
                WyslijPlanGodzButton.IsEnabled = false;
                WyslijPlanAstroButton.IsEnabled = true;
            }
            
            znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Nazwa;
            NazwaTextBox_Inside.Text = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;
            Ustawienia_TabItem.IsSelected = true;

            // The combo box index is the numeric value of Tryb, so the order of its items has to
            // match the values of TrybKalendarza.
            kalendarzModeCombo.SelectedIndex = (Int32)znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Tryb;
            // The short description fills both the current-settings block and the to-send text
            // box, so editing starts from exactly what was just read.
            AktualneUstawienia_TextBlock.Text = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].GetShortDescription(false);
            DoWyslaniaUstawienia_TextBox.Text = AktualneUstawienia_TextBlock.Text;

            return true;
        }

        #endregion
    }
}
