/*
 * Runs an interactive halving search that lets the user pick out, by ear, which real controller
 * among the found devices is the one they want. A 100 ms DispatcherTimer drives
 * ProcesIdentyfikacji, a state machine that reads button flags set by the click handlers, narrows
 * the candidate list and starts an Odpytywacz on a background thread. That thread wakes each
 * listed device so its buzzer sounds, and the machine waits for its completion flag before asking
 * the user what they heard. On exit the identified device, if any, is left in znalezioneUrzadzenie
 * and flagaKoncaSafe is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using KonfiguratorKalendarza.Models;
using KonfiguracjaKalendarza.Models;
using System.Collections.Concurrent;
namespace KonfiguracjaKalendarza
{
    public partial class IdentyfikacjaWindow : Window
    {
        /// <summary>
        /// Set true only in ExitButton_Click; reads and writes go through myLock, so another thread
        /// can poll whether the window has finished.
        /// </summary>
        public bool flagaKoncaSafe
        {
            get
            {
                lock (myLock) { return flagaKonca; }
            }
            set
            {
                lock (myLock) { flagaKonca = value; }
            }
        }
        private object myLock = new object();


        DispatcherTimer Timer_100ms;
        /// <summary>
        /// Each timer tick handles exactly one state, so any transition takes effect on the next
        /// tick, 100 ms later.
        /// </summary>
        enum Stan 
        {
            CzekamNaWyborUzytkownika = 1,
            CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem = 2,
            CzekajBoOdpytujeUrzadzenia,
            WywolajOdpytywanieUrzadzen,
            PodzielNaPolowe,
            OdpytywanieSkonczone,
            UzytkownikTak,
            UzytkownikNie,
            UzytkownikPowtorz,
        }
        Stan ObecnyStan;
        /// <summary>
        /// One instance serves every round; its device list and completion flag are replaced at
        /// each WywolajOdpytywanieUrzadzen.
        /// </summary>
        Odpytywacz odpytacz = new Odpytywacz();
        bool flagaKonca;

        /// <summary>
        /// Set by the click handlers and cleared only by the tick that acts on them, so a click is
        /// handled at most once.
        /// </summary>
        bool przyciskTakZostalWcisniety;
        bool przyciskNieZostalWcisniety;
        bool przyciskPowtorzZostalWcisniety;
        /// <summary>
        /// Becomes true once at most one candidate remains; after that polling uses wszystkie as a
        /// confirming call, and a Yes or No answer is final.
        /// </summary>
        public bool znalezionoJednoUrzadzenie;
        List<Urzadzenie> znalezioneUrzadzenia;
        /// <summary>
        /// Candidates still in play; polowa holds the first half of them, which is the only group
        /// buzzed in a narrowing round.
        /// </summary>
        List<Urzadzenie> wszystkie;
        List<Urzadzenie> polowa;
        Thread watekOdpytywacza;
        public Urzadzenie znalezioneUrzadzenie; //wskazane w procedurze

        public IdentyfikacjaWindow(List<Urzadzenie> znalezioneUrzadzenia)
        {
            InitializeComponent();
            MakeOKButton();
            this.znalezioneUrzadzenia = znalezioneUrzadzenia;
            wszystkie = new List<Urzadzenie>();
            polowa = new List<Urzadzenie>();
            // Only non-virtual devices become candidates, so if every found device is virtual the
            // list starts empty.
            foreach (Urzadzenie u in znalezioneUrzadzenia)
                if (!u.I_am_virtual) //identyfikowac można tylko rzeczywiste urządzenia
                    wszystkie.Add(u);
            descriptionLabel.Text = "Witaj w procedurze identyfikacji urządzenia!" +
                Environment.NewLine +
            "Za chwilę kilkukrotnie odpytamy znalezione kontrolery Kalendarz i spytamy czy usłyszałeś buzer kontrolera, którym jesteś zainteresowany." +
                Environment.NewLine + 
            "Zaczynamy?";
            // MakeOKButton relabels noButton as "Ok", so confirming this prompt sets
            // przyciskNieZostalWcisniety.
            ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
            przyciskNieZostalWcisniety = false;
            znalezionoJednoUrzadzenie = false;

            // DispatcherTimer ticks on the UI thread, which lets the state machine change labels
            // and buttons directly.
            Timer_100ms = new DispatcherTimer();
            Timer_100ms.Tick += new EventHandler(ProcesIdentyfikacji);
            Timer_100ms.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_100ms.Start();
        }

        private void ProcesIdentyfikacji(object sender, EventArgs e)
        {
            switch (ObecnyStan)
            {
                case Stan.CzekamNaWyborUzytkownika:
                    if (przyciskTakZostalWcisniety)
                    {
                        przyciskTakZostalWcisniety = false;
                        ObecnyStan = Stan.UzytkownikTak;
                    }
                    if (przyciskNieZostalWcisniety)
                    {
                        przyciskNieZostalWcisniety = false;
                        ObecnyStan = Stan.UzytkownikNie;
                    }
                    if (przyciskPowtorzZostalWcisniety)
                    {
                        przyciskPowtorzZostalWcisniety = false;
                        ObecnyStan = Stan.UzytkownikPowtorz;
                    }
                    break;
                // The "Ok" shown here is noButton, so the "no" flag is the confirmation signal in
                // this state.
                case Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem:
                    if (przyciskNieZostalWcisniety)
                    {
                        przyciskNieZostalWcisniety = false;
                        if (znalezionoJednoUrzadzenie)
                            ObecnyStan = Stan.WywolajOdpytywanieUrzadzen;
                        else
                            ObecnyStan = Stan.PodzielNaPolowe;
                    }
                    break;
                case Stan.CzekajBoOdpytujeUrzadzenia:
                    // Poll the flag the background thread sets after its last device, then switch
                    // to the Yes/No/Repeat question.
                    if (odpytacz.flagaKoncaSafe)
                    {
                        descriptionLabel.Text = "Czy usłyszałeś buzer kontrolera Kalendarz, którym jesteś zainteresowany?";
                        MakeYesNoRepeatButton();
                        ObecnyStan = Stan.CzekamNaWyborUzytkownika;
                    }
                    break;
                // Integer halving takes the first Count/2 candidates, e.g. 5 candidates give
                // indexes 0 and 1, leaving 3 outside polowa.
                case Stan.PodzielNaPolowe://zakładam, że poprzedni stan był taki że urządzenie wybrane przez użytkownika było w pierwszej z podzielonych przeze mnie połów - spółak jest analogiczny
                    if (wszystkie.Count > 1)
                    {
                        polowa.Clear();
                        for (int i = 0; i < (wszystkie.Count / 2); i++)
                            polowa.Add(wszystkie[i]);
                        ObecnyStan = Stan.WywolajOdpytywanieUrzadzen;
                    }
                    else
                    {
                        // Reached with one candidate left, or with none when all found devices
                        // were virtual.
                        descriptionLabel.Text = "Identyfikacja skończona!" + Environment.NewLine + "Wybrany kontroler kalendarz zostanie ponownie wywołane dla upewnienia się czy to napewno on.";
                        MakeOKButton();
                        znalezionoJednoUrzadzenie = true;
                        ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
                    }
                    break;
                case Stan.WywolajOdpytywanieUrzadzen:
                    // In the confirmation round the whole remaining list (one device) is buzzed;
                    // otherwise only the current half.
                    if (znalezionoJednoUrzadzenie)
                        odpytacz.urzadzeniaDoOdpytania = wszystkie;
                    else
                        odpytacz.urzadzeniaDoOdpytania = polowa;
                    descriptionLabel.Text = "Słuchaj buzera kontrolera kalendarz...";
                    HideButtons();
                    // Cleared before the thread starts so a true left over from the previous round
                    // cannot end the wait at once.
                    odpytacz.flagaKoncaSafe = false;
                    // Polling runs on its own thread because Odpytaj sleeps 1 s plus 200 ms per
                    // device, which would freeze the UI.
                    watekOdpytywacza = new Thread(new ThreadStart(odpytacz.Odpytaj));
                    watekOdpytywacza.Start();
                    ObecnyStan = Stan.CzekajBoOdpytujeUrzadzenia;
                    break;

                case Stan.UzytkownikTak:
                    // With no candidate left (all found devices were virtual) the identification
                    // failed, as after a "no".
                    if (znalezionoJednoUrzadzenie && wszystkie.Count == 0)
                    {
                        ObecnyStan = Stan.UzytkownikNie;
                    }
                    else if (znalezionoJednoUrzadzenie)//urzadzenie zostało zidentyfikowane - pora zakonczyć zawartość tego okna
                    {
                        // Index 0 is the single remaining candidate; the count check above
                        // guarantees the list is not empty here.
                        descriptionLabel.Text = "Zidentyfikowany kontroler Kalendarz:" + Environment.NewLine + "ID: " + wszystkie[0].ID + Environment.NewLine + "Nazwa: " + wszystkie[0].Nazwa;
                        HideButtons();
                        Exit2Button.Content = "Wyjdź";
                    }
                    else//spróbuj ponownie z mniejsza liczba kontrolerow
                    {
                        // A "yes" means the wanted device is in polowa, so only that half is kept,
                        // e.g. 5 candidates shrink to 2.
                        wszystkie.Clear();
                        foreach (Urzadzenie u in polowa)
                            wszystkie.Add(u);
                        // With more than one left, another round is confirmed first; with one
                        // left, PodzielNaPolowe moves straight to the final confirmation.
                        if (wszystkie.Count > 1)
                        {
                            descriptionLabel.Text = "Szukamy kontrolera Kalendarz!" + Environment.NewLine + "Skup się, nasłuchuj buzera kontrolera!";
                            MakeOKButton();
                            ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
                        }
                        else
                        {
                            ObecnyStan = Stan.PodzielNaPolowe;
                        }
                    }
                    break;
                case Stan.UzytkownikNie:
                    // A "no" to the confirming call ends the search; clearing the list makes
                    // ExitButton_Click return no device.
                    if (znalezionoJednoUrzadzenie)
                    {
                        descriptionLabel.Text = "Nie udało się zidentyfikować kontrolera Kalendarz, którym jesteś zainteresowany pośród znalezionych kontrolerów. Sprawdź czy jest ona podłączona do zasilania i spróbuj ponownie wyszukać urządzenia, a następnie powtórz proces identyfikacji.";
                        wszystkie.Clear();
                        HideButtons();
                        Exit2Button.Content = "Wyjdź";
                    }
                    else
                    {
                        // A "no" means the wanted device is outside polowa, so that half is
                        // dropped, e.g. 5 candidates leave 3.
                        foreach (Urzadzenie u in polowa)
                            wszystkie.Remove(u);
                        if (wszystkie.Count > 1)
                        {
                            descriptionLabel.Text = "Szukamy kontrolera Kalendarz!" + Environment.NewLine + "Skup się, nasłuchuj buzera kontrolera!"; 
                            MakeOKButton();
                            ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
                        }
                        else
                        {
                            ObecnyStan = Stan.PodzielNaPolowe;
                        }
                    }
                    break;
                case Stan.UzytkownikPowtorz:
                    // polowa and znalezionoJednoUrzadzenie are left unchanged, so the same group
                    // is buzzed again.
                    ObecnyStan = Stan.WywolajOdpytywanieUrzadzen;
                    break;
            }
        }

        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            przyciskTakZostalWcisniety = true;
        }

        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            przyciskNieZostalWcisniety = true;
        }

        private void repeatButton_Click(object sender, RoutedEventArgs e)
        {
            przyciskPowtorzZostalWcisniety = true;
        }

        private void HideButtons()
        {
            noButton.Visibility = Visibility.Hidden;
            yesButton.Visibility = Visibility.Hidden;
            repeatButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// noButton doubles as the "Ok" button; its label is set back to "Nie" in
        /// MakeYesNoRepeatButton.
        /// </summary>
        private void MakeOKButton()
        {
            noButton.Content = "Ok";
            noButton.Visibility = Visibility.Visible;
            yesButton.Visibility = Visibility.Hidden;
            repeatButton.Visibility = Visibility.Hidden;
        }

        private void MakeYesNoRepeatButton()
        {
            noButton.Content = "Nie";
            noButton.Visibility = Visibility.Visible;
            yesButton.Visibility = Visibility.Visible;
            repeatButton.Visibility = Visibility.Visible;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // A device is returned only after a successful confirmation; in the failure paths the
            // list is empty or the flag is false.
            if (znalezionoJednoUrzadzenie && wszystkie.Count > 0)
                znalezioneUrzadzenie = wszystkie[0];
            flagaKoncaSafe = true;
            // Stopping the timer stops the state machine before the window closes.
            Timer_100ms.Stop();
            Close();
        }

        private void MinimalizeButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }
    }
}
