/*
 * Runs the operations the window performs on a selected controller through a USB HID radio box,
 * and builds a printable PDF of the weekly schedule. ZapiszNastawyUrzadzenia,
 * SprawdzJakiPlanAktualnieRealizujeSterownik, GetActualDateAndStatus, SprawdzPIN and
 * ZmienPinUrzadzenia each open a fresh box connection and repeat one session order: set the box
 * radio, turn box encryption off, load the wake-up radio registers and timeout, wake the device,
 * switch to the service radio registers and reading timeout, enable encryption with a new random
 * 4-byte value, send one command, and turn encryption off again in a finally block. Every device
 * call goes through znalezioneUrzadzenia[Urzadzenie.SelectedIndex], so the selection must not
 * change during a call. DrukujKonfiguracjeDoPlikuPDF uses the text helpers at the end of the file
 * to describe each event of the hourly or astro plan held in brama.
 */
using KonfiguratorKalendarza.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using UrzadzenieHID;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Logika interakcji dla klasy MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Writes the pending settings and the new name to the selected device, returning true only
        /// when every session step and both writes report Sukces. Any failing step shows its own
        /// error dialog and returns false. Control then passes through the finally block, and the
        /// window's state is left unchanged.
        /// </summary>
        public bool ZapiszNastawyUrzadzenia()
        {
            // Both checks are needed: SelectedIndex can be -1 with no selection, and an empty list
            // makes any index invalid.
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            {
                //brak wybranego urzadzenia do wykonania operacji
                MessageBox.Show("Brak wybranego urzadzenia!");
                return false;
            }

            // A new HID object is built for each operation from the window's VendorID and
            // ProductID, so no box state is carried between calls except what the box itself
            // keeps.
            HumanInterfaceDevice ModulPuszkaHID = new HumanInterfaceDevice(VendorID, ProductID);
            // Connect returning false skips the whole session and goes to the else branch, which
            // reports that the device did not answer.
            if (ModulPuszkaHID.Connect() == true)
            {
                // Every return inside this try still runs the finally block, so the device's
                // WylaczSzyfrowanie is called after a failure at any step, even one that comes
                // before encryption was enabled.
                try
                {
                    //ustawienie radia puszki
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienRadio(ModulPuszkaHID, ObslugaPuszki.RejestryPuszki.Radio.ISM_taktowanie) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //wylaczenie szyfrowania puszki
                    if (ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // A failure to turn box encryption off is reported with the
                        // password-access variant of the no-answer dialog, unlike the other
                        // box-configuration steps, which use Error_BladKonfiguracjiPuszki.
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return false;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //ustawienie timeout'u czekania na odpowiedz
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.SearchingTimeOutWybudzanie_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    // The wake-up is sent while the box still holds the packet-sending radio
                    // registers and the SearchingTimeOutWybudzanie_ms timeout. Only after it
                    // succeeds are the service radio registers and ReadingTimeOut_ms loaded for
                    // the rest of the session.
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, Urzadzenie.konfiguracjaRadiaSerwisowa) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //ustawienie timeout'u czekania na odpowiedź
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.ReadingTimeOut_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //wlaczenie szyfrowania puszki
                    Random random = new Random();
                    // Each session draws a new 4-byte value from an unseeded Random and passes it
                    // to WlaczSzyfrowanie. The value is not kept after the method returns.
                    byte[] losowyCiag = new byte[4];
                    random.NextBytes(losowyCiag);

                    // Encryption is enabled on the device object only after the service radio
                    // settings are in place, so the settings and name writes that follow go out
                    // with it on.
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(ModulPuszkaHID, losowyCiag) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //zapisanie nastaw urzadzenia
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ZapiszNastawy(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // The settings are written before the name. If the settings write fails,
                        // the name write is never attempted.
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    //zapisanie ustawien nazwy
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ZapiszNazwe(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // At this point the settings have already been written, so a failure here
                        // returns false with the settings stored and the name not stored.
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }
                }
                finally
                {
                    //wylaczenie szyfrowania puszki
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {

                    }
                }
            }
            else
            {
                // The same no-answer dialog is used for a box that will not connect and for a
                // device that does not respond.
                Error_UrzadzenieNieOdpowiedzialo();
                return false;
            }
            // This line is reached only when the try block finishes without returning. Every
            // failure path returns inside it, so the window updates below happen on success alone.
            Success();

            // The text that was just sent becomes the displayed current settings.
            AktualneUstawienia_TextBlock.Text = DoWyslaniaUstawienia_TextBox.Text;
            // The pending name becomes the device's confirmed name only after ZapiszNazwe
            // succeeded.
            znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Nazwa = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;
            // The label shows the device ID and the confirmed name separated by a run of spaces.
            wybraneUrzadzenieInfoLabel.Content = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ID + "      " + znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Nazwa;

            // The grid is refreshed so its row shows the new name held in the device object.
            UrzadzeniaDataGridRefresh();

            // Returned to callers that need to know whether the whole write succeeded.
            return true;
        }

        /// <summary>
        /// Button handler that only delegates, so the same query can also be started from code.
        /// </summary>
        private void SprawdzPlanButton_Click(object sender, RoutedEventArgs e)
        {
            SprawdzJakiPlanAktualnieRealizujeSterownik();
        }

        //sprawdz jaki plan aktualnie realizuje kontroler
        public void SprawdzJakiPlanAktualnieRealizujeSterownik()
        {
            // The guard shows a plain MessageBox and returns before any connection is opened.
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            {
                //brak wybranego urzadzenia do wykonania operacji
                MessageBox.Show("Brak wybranego urzadzenia!");
                return;
            }

            // The result is assigned only by the out parameter of SprawdzTrybKontrolera. The check
            // after the finally block is reached only when that call has succeeded, because every
            // other path returns first.
            TrybKalendarza trybkalendarza;

            HumanInterfaceDevice ModulPuszkaHID = new HumanInterfaceDevice(VendorID, ProductID);
            if (ModulPuszkaHID.Connect() == true)
            {
                try
                {
                    //ustawienie radia puszki
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienRadio(ModulPuszkaHID, ObslugaPuszki.RejestryPuszki.Radio.ISM_taktowanie) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    //wylaczenie szyfrowania puszki
                    if (ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    //ustawienie timeout'u czekania na odpowiedz
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.SearchingTimeOutWybudzanie_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, Urzadzenie.konfiguracjaRadiaSerwisowa) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    //ustawienie timeout'u czekania na odpowiedź
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.ReadingTimeOut_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    //wlaczenie szyfrowania puszki
                    Random random = new Random();
                    byte[] losowyCiag = new byte[4];
                    random.NextBytes(losowyCiag);

                    // Same session order as ZapiszNastawyUrzadzenia: the mode query is sent only
                    // after the wake-up, the service radio settings and encryption are in place.
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(ModulPuszkaHID, losowyCiag) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return;
                    }

                    // The device fills trybkalendarza. A non-Sukces result returns before the mode
                    // is shown to the user.
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].SprawdzTrybKontrolera(ModulPuszkaHID, out trybkalendarza) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return;
                    }
                }
                finally
                {
                    //wylaczenie szyfrowania puszki
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // Unlike the save path, this finally block reports a failed encryption
                        // switch-off. After an earlier error, the user can therefore see a second
                        // dialog.
                        Error_BladKonfiguracjiPuszki();
                    }
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return;
            }

            // Only Astro is told apart. Any other TrybKalendarza value is shown as hourly mode.
            if (trybkalendarza == TrybKalendarza.Astro)
                myMessageBox_Show("Kontroler Kalendarz pracuje aktualnie w trybie astro.", "Aktualny tryb pracy");
            else
                myMessageBox_Show("Kontroler Kalendarz pracuje aktualnie w trybie godzinowym.", "Aktualny tryb pracy");

            // Success is reported after the mode message box, so it comes second.
            Success();
        }
        /// <summary>
        /// Reads the device's current time, date and GPS status through the standard session and
        /// returns true only when the read succeeded. On any failure the out values stay as set at
        /// the top.
        /// </summary>
        private bool GetActualDateAndStatus(out int godzina, out int minuta, out int dzien, out int miesiac, out int rok, out bool statusGPS)
        {
            // The out parameters are set first so that every return, including the early guard,
            // leaves defined values: zeros for the date parts and false for the GPS status.
            godzina = minuta = dzien = miesiac = rok = 0;
            statusGPS = false;

            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            {
                //brak wybranego urzadzenia do wykonania operacji
                MessageBox.Show("Brak wybranego urzadzenia!");
                return false;
            }

            // The session follows the same order as the other operations, ending with
            // OdczytajDateIStatusGPS in place of a write.
            HumanInterfaceDevice ModulPuszkaHID = new HumanInterfaceDevice(VendorID, ProductID);
            if (ModulPuszkaHID.Connect() == true)
            {
                try
                {
                    //ustawienie radia puszki
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienRadio(ModulPuszkaHID, ObslugaPuszki.RejestryPuszki.Radio.ISM_taktowanie) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //wylaczenie szyfrowania puszki
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // A failure at this encryption switch-off step is reported with the
                        // password-access dialog and returns false with the zeroed outputs.
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return false;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //ustawienie timeout'u czekania na odpowiedz
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.SearchingTimeOutWybudzanie_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, Urzadzenie.konfiguracjaRadiaSerwisowa) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //ustawienie timeout'u czekania na odpowiedź
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.ReadingTimeOut_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //wlaczenie szyfrowania puszki
                    Random random = new Random();
                    byte[] losowyCiag = new byte[4];
                    random.NextBytes(losowyCiag);

                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(ModulPuszkaHID, losowyCiag) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //odczyt aktualnej daty i godziny z urzadzenia
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].OdczytajDateIStatusGPS(ModulPuszkaHID, out godzina, out minuta, out dzien, out miesiac, out rok, out statusGPS) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // If the read fails, the out values may already have been written by
                        // OdczytajDateIStatusGPS, but the method still returns false. Callers
                        // should trust them only on true.
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }
                }
                finally
                {
                    //wylaczenie szyfrowania puszki
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {

                    }
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return false;
            }

            // Success is shown on every successful read, so a caller that only needs the values
            // still gets the dialog.
            Success();
            return true;
        }
        /// <summary>
        /// Checks a PIN against the selected device and reports the outcome as an enum instead of
        /// dialogs. The only dialog is the password-access one when box encryption cannot be turned
        /// off. There is no selection guard here, so the caller must ensure SelectedIndex points
        /// into znalezioneUrzadzenia before calling.
        /// </summary>
        private RezultatSprawdzeniaPINu SprawdzPIN(byte[] pin)
        {
            // Connection failure and every session-setup failure map to BladKonfiguracji, so a
            // caller can tell a setup problem apart from a wrong PIN.
            HumanInterfaceDevice ModulPuszkaHID = new HumanInterfaceDevice(VendorID, ProductID);
            if (ModulPuszkaHID.Connect() == true)
            {
                try
                {
                    //ustawienie radia puszki
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienRadio(ModulPuszkaHID, ObslugaPuszki.RejestryPuszki.Radio.ISM_taktowanie) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // Setup failures return silently here. Unlike the other operations, no
                        // Error_BladKonfiguracjiPuszki dialog is shown.
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    //wylaczenie szyfrowania puszki
                    if (ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // This is the one setup failure that also shows a dialog before returning
                        // BladKonfiguracji.
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    //ustawienie timeout'u czekania na odpowiedz
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.SearchingTimeOutWybudzanie_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    // A device that does not wake is reported as BladKonfiguracji, not as
                    // Niepoprawny.
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, Urzadzenie.konfiguracjaRadiaSerwisowa) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    //ustawienie timeout'u czekania na odpowiedź
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.ReadingTimeOut_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    //wlaczenie szyfrowania puszki
                    Random random = new Random();
                    byte[] losowyCiag = new byte[4];
                    random.NextBytes(losowyCiag);

                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(ModulPuszkaHID, losowyCiag) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        return RezultatSprawdzeniaPINu.BladKonfiguracji;
                    }

                    // The PIN is stored on the device object before the check, and it stays there
                    // after the method returns, whatever the result.
                    znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin = pin;
                    // Any result other than Sukces is treated as a wrong PIN, including a
                    // missing reply.
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].SprawdzPin2(ModulPuszkaHID) == WspolneKlasy.RezultatFunkcji.Sukces)
                        return RezultatSprawdzeniaPINu.Poprawny;
                    else
                        return RezultatSprawdzeniaPINu.Niepoprawny;
                }
                finally
                {
                    //wylaczenie szyfrowania puszki
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {

                    }
                }
            }
            else
                return RezultatSprawdzeniaPINu.BladKonfiguracji;
        }
        /// <summary>
        /// Validates the four-digit PIN typed by the user, stores it as digits on the selected
        /// device, and sends it through the standard session. Returns true only if the device
        /// accepted it.
        /// </summary>
        public bool ZmienPinUrzadzenia()
        {
            // This guard uses the window's own message box with a title, unlike the plain
            // MessageBox in the other operations.
            if (Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
            {
                //brak wybranego urzadzenia do wykonania operacji
                myMessageBox_Show("Brak wybranego urzadzenia!", "Brak wybranego urządzenia");
                return false;
            }
            int wprowadzonyPin;
            // Accepts only values from 0 to 9999 that Int32.TryParse can read. A parse failure or
            // an out-of-range value clears the box and returns before anything is sent.
            if (Int32.TryParse(nowyPin_textBox.Text, out wprowadzonyPin) == true && wprowadzonyPin >= 0 && wprowadzonyPin <= 9999)
            {
                // The number is split into four decimal digits, most significant first. For
                // example, 4071 gives 4071/1000=4, (4071%1000)/100=0, (71)/10=7 and 1%10=1, so the
                // digits are 4,0,7,1. Input "42" is stored as 0,0,4,2.
                znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[0] = (byte)(wprowadzonyPin / 1000);
                znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[1] = (byte)((wprowadzonyPin % 1000) / 100);
                znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[2] = (byte)((wprowadzonyPin % 100) / 10);
                znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[3] = (byte)((wprowadzonyPin % 10) / 1);
            }
            else
            {
                nowyPin_textBox.Text = string.Empty;
                myMessageBox_Show("Wprowadzony nowy PIN jest niepoprawny!", "Niepoprawny nowy PIN");
                return false;
            }
            // All four digits being zero means the input was 0 (for example "0000"), which is
            // refused. The digits have already been written into nowyPin at this point.
            if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[0] == 0 && znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[1] == 0 && znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[2] == 0 && znalezioneUrzadzenia[Urzadzenie.SelectedIndex].nowyPin[3] == 0)
            {
                myMessageBox_Show("Wprowadzony nowy PIN jest niepoprawny! Wprowadź PIN różny od 0000.", "Niepoprawny nowy PIN");
                return false;
            }

            // The device is contacted only after the new PIN has passed both local checks.
            HumanInterfaceDevice ModulPuszkaHID = new HumanInterfaceDevice(VendorID, ProductID);
            if (ModulPuszkaHID.Connect() == true)
            {
                try
                {
                    //ustawienie radia puszki
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienRadio(ModulPuszkaHID, ObslugaPuszki.RejestryPuszki.Radio.ISM_taktowanie) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //wylaczenie szyfrowania puszki
                    if (ObslugaPuszki.UstawieniaPuszki.WylaczSzyfrowanieTransmisji(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return false;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, ObslugaPuszki.UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //ustawienie timeout'u czekania na odpowiedz
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.SearchingTimeOutWybudzanie_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_UrzadzenieNieOdpowiedzialo();
                        return false;
                    }

                    //ustawienie rejestrow radia
                    if (ObslugaPuszki.FunkcjePuszki.UstawRejestryRadia(ModulPuszkaHID, Urzadzenie.konfiguracjaRadiaSerwisowa) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //ustawienie timeout'u czekania na odpowiedź
                    if (ObslugaPuszki.UstawieniaPuszki.ZmienTimeOut(ModulPuszkaHID, Urzadzenie.ReadingTimeOut_ms) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //wlaczenie szyfrowania puszki
                    Random random = new Random();
                    byte[] losowyCiag = new byte[4];
                    random.NextBytes(losowyCiag);

                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(ModulPuszkaHID, losowyCiag) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        Error_BladKonfiguracjiPuszki();
                        return false;
                    }

                    //zapisanie nowego pinu urzadzenia
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].UstawzPin(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // A rejected PIN write is reported with the password-access dialog, the
                        // same one used when box encryption cannot be turned off.
                        Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
                        return false;
                    }
                }
                finally
                {
                    //wylaczenie szyfrowania puszki
                    if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(ModulPuszkaHID) != WspolneKlasy.RezultatFunkcji.Sukces)
                    {
                        // As in the mode query, a failed encryption switch-off shows a dialog,
                        // which can follow an earlier error dialog.
                        Error_BladKonfiguracjiPuszki();
                    }
                }
            }
            else
            {
                Error_UrzadzenieNieOdpowiedzialo();
                return false;
            }
            // Reached only when UstawzPin returned Sukces.
            Success();
            return true;
        }
        /// <summary>
        /// Writes an A4 PDF with a header, the event tables for days 1–4 and 5–7 plus the day-off
        /// entry, and the holidays table. Any exception while building the PDF is caught and shown
        /// as a print error instead of propagating.
        /// </summary>
        private void DrukujKonfiguracjeDoPlikuPDF(string file)
        {
            try
            {
                string naglowek;
                // Combo index 0 is treated as hourly mode and any other index as astro, the same
                // split AkcjaInformacje uses for the event text.
                if (kalendarzModeCombo.SelectedIndex == 0)
                    naglowek = "Kontroler Kalendarz tryb godzinowy " + DateTime.Now.ToShortDateString() + ": " + znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;
                else
                    naglowek = "Kontroler Kalendarz tryb astro " + DateTime.Now.ToShortDateString() + ": " + znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;

                // Leading spaces move the header to the right, because the paragraph itself is
                // left-aligned.
                naglowek = "                " + naglowek;

                //stworzenie strumienia do zapisania pdf
                using System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);

                //stworzenie dokumentu
                iTextSharp.text.Document doc = new iTextSharp.text.Document();
                // The page size is set before the writer is attached and the document is opened.
                doc.SetPageSize(iTextSharp.text.PageSize.A4);
                // Only the left and right margins change, to 10 points. The top and bottom keep
                // the document's current values.
                doc.SetMargins(10f, 10f, doc.TopMargin, doc.BottomMargin);

                // The writer binds the document to the stream. Content added after Open goes into
                // the file.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);

                //otwarcie dokumentu do edycji
                doc.Open();

                iTextSharp.text.pdf.BaseFont bfNaglowka;
                iTextSharp.text.Font czcionkaNaglowka;
                // The CP1250 encoding is used for the fonts so the Polish diacritics in day names
                // and actions, such as ł or ś, can be shown.
                bfNaglowka = iTextSharp.text.pdf.BaseFont.CreateFont(iTextSharp.text.pdf.BaseFont.HELVETICA_BOLD, iTextSharp.text.pdf.BaseFont.CP1250, iTextSharp.text.pdf.BaseFont.EMBEDDED);
                // Header text uses 13-point bold black.
                czcionkaNaglowka = new iTextSharp.text.Font(bfNaglowka, 13, iTextSharp.text.Font.BOLD, iTextSharp.text.BaseColor.Black);

                //dodanie naglowka
                iTextSharp.text.Paragraph Naglowek = new iTextSharp.text.Paragraph();
                Naglowek.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                Naglowek.Add(new iTextSharp.text.Chunk(naglowek, czcionkaNaglowka));
                doc.Add(Naglowek);

                iTextSharp.text.pdf.BaseFont bfAdresuWww;
                iTextSharp.text.Font czcionkaAdresuWww;
                bfAdresuWww = iTextSharp.text.pdf.BaseFont.CreateFont(iTextSharp.text.pdf.BaseFont.HELVETICA, iTextSharp.text.pdf.BaseFont.CP1250, iTextSharp.text.pdf.BaseFont.EMBEDDED);
                czcionkaAdresuWww = new iTextSharp.text.Font(bfAdresuWww, 8, iTextSharp.text.Font.BOLD, iTextSharp.text.BaseColor.Black);

                //dodanie adresu strony www
                iTextSharp.text.Paragraph wwwAdress = new iTextSharp.text.Paragraph();
                wwwAdress.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                wwwAdress.Add(new iTextSharp.text.Chunk("                          www.producent.example", czcionkaAdresuWww));
                doc.Add(wwwAdress);

                // Empty paragraphs with a newline separate the header and the three tables
                // vertically.
                doc.Add(new iTextSharp.text.Paragraph("\n"));
                // The numbers passed in are the same day numbers DzienTygodnia names, 1–4 being
                // Monday to Thursday.
                doc.Add(GenerujTabeleZdarzen(1, 2, 3, 4));
                doc.Add(new iTextSharp.text.Paragraph("\n"));
                // This second table covers Friday to Sunday, with 0 for the day-off entry.
                doc.Add(GenerujTabeleZdarzen(5, 6, 7, 0));
                doc.Add(new iTextSharp.text.Paragraph("\n"));
                // The holidays table is added last, after the two weekly tables.
                doc.Add(GenerujTabeleDniWolnych());

                //zamkniecie dokumentu  
                doc.Close();
                // The document is closed first, then the writer, then the stream. The stream is
                // also disposed by its using declaration when the try block ends.
                writer.Close();
                fs.Close();
            }
            catch
            {
                // One generic message covers any failure, including a file that cannot be created.
                // No partial-file cleanup is done here.
                myMessageBox_Show("Wystąpił błąd podczas drukowania.", "Błąd drukowania");
            }
        }
        /// <summary>
        /// Describes one event of the hourly plan as text, or returns "BRAK" when the event is not
        /// active. For example, an active event with Akcja 2, Godzina 7 and Minuta 5 gives "Otwórz
        /// o godzinie 07:05".
        /// </summary>
        private string AkcjaInformacjeGodzinowy(int dzien, int zdarzenie)
        {
            string result = "BRAK";
            // Inactive events are not described further, so their stored action and time are
            // ignored.
            if (brama.Plan.dzien[dzien].zdarzenie[zdarzenie].Active == true)
            {
                string Akcja = string.Empty;
                // Only action codes 0, 1 and 2 have names. Any other code leaves the action empty,
                // and the text then starts with " o godzinie".
                switch (brama.Plan.dzien[dzien].zdarzenie[zdarzenie].Akcja)
                {
                    case 0: Akcja = "Odłącz"; break;
                    case 1: Akcja = "Zamknij"; break;
                    case 2: Akcja = "Otwórz"; break;
                }
                // The hour and minute are padded to two digits with leading zeros.
                result = Akcja + " o godzinie " + brama.Plan.dzien[dzien].zdarzenie[zdarzenie].Godzina.ToString().PadLeft(2, '0') + ":" + brama.Plan.dzien[dzien].zdarzenie[zdarzenie].Minuta.ToString().PadLeft(2, '0');
            }

            // Either "BRAK" or the full action and time sentence.
            return result;
        }
        /// <summary>
        /// Describes one event of the astro plan. The time is taken from the Tryb entry chosen by
        /// TrybSeleced, and that same index picks the phrase. For example, action 1 with
        /// TrybSeleced 1 and Tryb[1] set to 0:30 gives "Zamknij 00:30 przed wschodem słońca".
        /// </summary>
        private string AkcjaInformacjeAstro(int dzien, int zdarzenie)
        {
            // The action text is declared outside the active check, so an inactive event returns "
            // BRAK" with a leading space.
            string result = "BRAK";
            string Akcja = string.Empty;
            // Only active events get an action and a time phrase.
            if (brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].Active == true)
            {
                switch (brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].Akcja)
                {
                    case 0: Akcja = "Odłącz"; break;
                    case 1: Akcja = "Zamknij"; break;
                    case 2: Akcja = "Otwórz"; break;
                }
                // The hour and minute are read from Tryb at index TrybSeleced and padded to HH:MM.
                // Mode 0 uses this time as a plain clock time; modes 1–6 use it as an offset or
                // limit around sunrise or sunset.
                string godzina = brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].Tryb[brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].TrybSeleced].Godzina.ToString().PadLeft(2, '0') + ":" + brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].Tryb[brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].TrybSeleced].Minuta.ToString().PadLeft(2, '0');
                // Modes 1–3 are relative to sunrise and 4–6 to sunset. Any index without a case
                // leaves result as "BRAK" after the action name.
                switch (brama.PlanAstro.dzien[dzien].zdarzenie[zdarzenie].TrybSeleced)
                {
                    case 0:
                        result = "o godzinie " + godzina;

                        break;
                    case 1: result = godzina + " przed wschodem słońca"; break;
                    case 2: result = godzina + " po wschodzie słońca"; break;
                    // In modes 3 and 6 the time is a bound on the sunrise or sunset moment, not an
                    // offset from it.
                    case 3: result = "o wschodzie słońca, ale nie przed " + godzina; break;
                    case 4: result = godzina + " przed zachodem słońca"; break;
                    case 5: result = godzina + " po zachodzie słońca"; break;
                    case 6: result = "o zachodzie słońca, ale nie po " + godzina; break;
                }
            }

            // The action and the phrase are always joined with a space, even when one of them is
            // empty.
            return Akcja + " " + result;
        }
        /// <summary>
        /// Chooses the hourly or astro description by the mode combo, matching the header choice in
        /// the PDF export.
        /// </summary>
        private string AkcjaInformacje(int dzien, int zdarzenie)
        {
            // Index 0 means hourly; every other index, including -1 when nothing is selected,
            // falls through to astro.
            if (kalendarzModeCombo.SelectedIndex == 0)
                return AkcjaInformacjeGodzinowy(dzien, zdarzenie);
            else return AkcjaInformacjeAstro(dzien, zdarzenie);
        }
        /// <summary>
        /// Maps day numbers to Polish names, with 1 for Monday through 7 for Sunday and 0 for the
        /// day-off entry.
        /// </summary>
        private string DzienTygodnia(int i)
        {
            string wynik = "";
            // Numbers outside 0–7 match no case and return an empty string.
            switch (i)
            {
                case 1:
                    wynik = "Poniedziałek";
                    break;
                case 2:
                    wynik = "Wtorek";
                    break;
                case 3:
                    wynik = "Środa";
                    break;
                case 4:
                    wynik = "Czwartek";
                    break;
                case 5:
                    wynik = "Piątek";
                    break;
                case 6:
                    wynik = "Sobota";
                    break;
                case 7:
                    wynik = "Niedziela";
                    break;
                case 0:
                    wynik = "Dzień wolny";
                    break;
            }
            // Returns the day name, or an empty string for unknown numbers.
            return wynik;
        }

    }
}
