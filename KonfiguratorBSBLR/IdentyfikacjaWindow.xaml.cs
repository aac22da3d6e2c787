using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;

using KonfiguratorBSBLR.Models;

using UrzadzenieHID;
using WspolneKlasy;

namespace KonfiguratorBSBLR
{
    /// <summary>
    /// Interaction logic for IdentyfikacjaWindow.xaml
    /// </summary>
    public partial class IdentyfikacjaWindow : Window
    {
        /// <summary>
        /// Stopped only in ExitButton_Click. Until then it drives ProcesIdentyfikacji every 100 ms.
        /// </summary>
        System.Windows.Threading.DispatcherTimer Timer_100ms;

        /// <summary>
        /// States live only in ObecnyStan and are read only by ProcesIdentyfikacji. The values
        /// start at 1, so the default 0 is never a valid state.
        /// </summary>
        private enum Stan {   CzekamNaWyborUzytkownika = 1,
                              CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem,
                              CzekajBoOdpytujeUrzadzenia, WywolajOdpytywanieUrzadzen, PodzielNaPolowe, OdpytywanieSkonczone,
                              UzytkownikTak, UzytkownikNie, UzytkownikPowtorz};

        private Stan ObecnyStan;

        /// <summary>
        /// The end flag is read and written under myLock, so another thread can check it while the
        /// window sets it.
        /// </summary>
        public bool flagaKoncaSafe
        {
            get { lock (myLock)
                  {
                      return flagaKonca;
                  }
                }
            set { lock (myLock)
                  {
                      flagaKonca = value;
                  }
                }
        }

        private object myLock = new object();

        // Wewnętrzne waczże używane przy wychodzeniu z okna
        private bool flagaKonca;

        /// <summary>
        /// Set by the click handlers and cleared by the timer tick. Both run on the UI thread, so
        /// these flags need no lock.
        /// </summary>
        private bool przyciskTakZostalWcisniety;
        private bool przyciskNieZostalWcisniety;
        private bool przyciskPowtorzZostalWcisniety;

        /// <summary>
        /// Becomes true once the candidates are down to one or none. From then on each poll uses
        /// the whole of wszystkie, and the next answer is final.
        /// </summary>
        public bool znalezionoJednoUrzadzenie;

        /// <summary>
        /// Read only in the constructor. The search works on wszystkie, the candidates still in
        /// play, and polowa, the part polled in the current round.
        /// </summary>
        private List<Urzadzenie> znalezioneUrzadzenia;
        private List<Urzadzenie> wszystkie;
        private List<Urzadzenie> polowa;

        /// <summary>
        /// One poller is reused for every round, and each round runs its Odpytaj on a new thread.
        /// </summary>
        private Odpytywacz odpytacz = new Odpytywacz();
        private Thread watekOdpytywacza;

        // Wynikiem pracy okna będzie Listwa bezpieczeństwa zidentyfikowana na podstawie buzera
        public KonfiguratorBSBLR.Models.Urzadzenie znalezioneUrzadzenie;

        public IdentyfikacjaWindow(List<Urzadzenie> znalezioneUrzadzenia)
        {
            InitializeComponent();
            MakeOKButton();

            this.znalezioneUrzadzenia = znalezioneUrzadzenia;
            wszystkie = new List<Urzadzenie>();
            polowa = new List<Urzadzenie>();
            
            // Virtual devices have no buzzer to hear, so only the others take part in the search.
            foreach (Urzadzenie u in znalezioneUrzadzenia)
                if (!u.I_am_virtual)
                    wszystkie.Add(u);

            descriptionLabel.Text = "Witaj w procedurze identyfikacji urządzenia!" + Environment.NewLine +
                "Za chwilę kilkukrotnie odpytamy znalezione listwy bezpieczeństwa i spytamy czy usłyszałeś buzer modułu nieruchomego systemu bezpieczeństwa, którym jesteś zainteresowany." + Environment.NewLine + 
                "Zaczynamy?";

            // The process starts by waiting for the user to press Ok on the welcome text.
            ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;

            przyciskNieZostalWcisniety = false;
            znalezionoJednoUrzadzenie = false;

            // With a 100 ms tick, a button press takes effect up to 100 ms later.
            Timer_100ms = new System.Windows.Threading.DispatcherTimer();
            Timer_100ms.Tick += new EventHandler(ProcesIdentyfikacji);
            Timer_100ms.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_100ms.Start();

            
        }

        /// <summary>
        /// Called by the 100 ms DispatcherTimer on the UI thread. Button clicks only set flags, and
        /// each tick turns at most one pending flag into the next state, so the window's labels are
        /// changed only from here and from the click handlers.
        /// </summary>
        private void ProcesIdentyfikacji(object sender, EventArgs e)
        {
            switch(ObecnyStan)
            {
                case Stan.CzekamNaWyborUzytkownika:
                    // If more than one flag is pending in the same tick, all are cleared and the
                    // last one checked wins. So "repeat" beats "no", and "no" beats "yes".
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

                // At this point the lone visible button is labelled "Ok" by MakeOKButton but is
                // still noButton, so the "no" flag works as the OK confirmation here.
                case Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem:
                    if (przyciskNieZostalWcisniety)
                    {
                        przyciskNieZostalWcisniety = false;
                        // Once one device is left, the whole remaining list is polled as a final
                        // check instead of being halved again.
                        if (znalezionoJednoUrzadzenie)
                            ObecnyStan = Stan.WywolajOdpytywanieUrzadzen;
                        else
                            ObecnyStan = Stan.PodzielNaPolowe;
                    }
                    break;

                case Stan.CzekajBoOdpytujeUrzadzenia:
                    // The poll runs on its own thread. The window moves on only after the poller
                    // sets its locked end flag.
                    if (odpytacz.flagaKoncaSafe)
                    {
                        // Reached only after the poll thread has finished, so the list it used may
                        // be changed again from here on.
                        descriptionLabel.Text = "Czy usłyszałeś buzer modułu nieruchomego systemu bezpieczeństwa, którym jesteś zainteresowany?";
                        MakeYesNoRepeatButton();
                        ObecnyStan = Stan.CzekamNaWyborUzytkownika;
                    }
                    break;

                case Stan.PodzielNaPolowe:
                    // With a single device left, or none, the search stops and that device goes to
                    // one more confirming poll.
                    if (wszystkie.Count > 1)
                    {
                        // polowa is reused. It is refilled only after the previous poll thread has
                        // finished, because the waiting state moves on only then.
                        polowa.Clear();
                        // The first Count / 2 devices form the half that is polled, so 5 devices
                        // give a half of 2 and leave 3 unpolled.
                        for (int i = 0; i < wszystkie.Count / 2; ++i)
                            polowa.Add(wszystkie.ElementAt(i));

                        ObecnyStan = Stan.WywolajOdpytywanieUrzadzen;
                    }
                    else // Identyfikacja się kończy - jedna listwa w polu wszystkie jest poprawną listwą, którą użytkownik zaznaczył ta odpowiadającą mu
                    {
                        descriptionLabel.Text = "Identyfikacja skończona!" + Environment.NewLine + 
                            "Wybrana listwa bezpieczeństwa zostanie ponownie wywołane dla upewnienia się czy to napewno ona.";
                        // Brings back the single "Ok" button, which confirms the final poll.
                        MakeOKButton();
                        znalezionoJednoUrzadzenie = true; // Spróbuj wbić do pętli raz jeszcze, tym razem sprawdzając żeby była to napewno listwa, a nie urządzenie, którego ID zostanie wylosowane do uruchomienia
                        ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
                    }
                    break;

                // Only the list reference is handed over, so that list must not be cleared or
                // refilled until the polling thread reports it is finished.
                case Stan.WywolajOdpytywanieUrzadzen:
                    // Odpongczaj z odpowiednio połowy lub całości znalezionych listw
                    // Przed poszukiwaniem wyświetl stosowny komunikat
                    // UWAGA: Ostatnie wywołanie powinno nastąpic na zbiorze, który po podzieleniu dwoma daje listwę!!!

                    if (znalezionoJednoUrzadzenie)
                        odpytacz.urzadzeniaDoOdpytania = wszystkie;
                    else
                        odpytacz.urzadzeniaDoOdpytania = polowa;

                    descriptionLabel.Text = "Słuchaj buzera części nieruchomej...";
                    HideButtons();

                    // The flag is reset before the thread starts, so the waiting state cannot pick
                    // up the finished flag left from the previous poll.
                    odpytacz.flagaKoncaSafe = false;
                    // A new Thread is made each round, because a finished Thread cannot be started
                    // again.
                    watekOdpytywacza = new Thread(odpytacz.Odpytaj);
                    watekOdpytywacza.Start();

                    ObecnyStan = Stan.CzekajBoOdpytujeUrzadzenia;
                    break;

                case Stan.UzytkownikTak:
                    // The final confirming poll was heard, so the single device left in wszystkie
                    // is the result. With no candidate left (all found devices were virtual) the
                    // identification failed, as after a "no".
                    if (znalezionoJednoUrzadzenie && wszystkie.Count == 0)
                    {
                        ObecnyStan = Stan.UzytkownikNie;
                    }
                    else if (znalezionoJednoUrzadzenie)
                    {
                        // The result shown here is the same wszystkie[0] that ExitButton_Click
                        // returns.
                        descriptionLabel.Text = "Zidentyfikowana listwa bezpieczeństwa:" + Environment.NewLine + 
                            "ID: " + wszystkie.ElementAt(0).ID + Environment.NewLine + 
                            "Nazwa: " + wszystkie.ElementAt(0).Nazwa;
                        HideButtons();
                        Exit2Button.Content = "Wyjdź";
                    }

                    else
                    {
                        // The user heard the buzzer, so the wanted device is in the polled half,
                        // and that half becomes the new candidate set.
                        wszystkie.Clear();
                        foreach (Urzadzenie u in polowa)
                            wszystkie.Add(u);

                        // For example, 5 candidates with a heard half of 2 leave 2 here, so
                        // another round follows. 2 candidates leave 1, which goes to the final
                        // check.
                        if (wszystkie.Count > 1)
                        {
                            descriptionLabel.Text = "Szukamy listwy bezpieczeństwa!" + Environment.NewLine + "Skup się, nasłuchuj buzera części nieruchomej!";
                            MakeOKButton();
                            ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
                        }

                        else // Człowiek powiedział że słyszy, w polu wszystkie jest jedna listwa a w polu polowa tej listwy nie ma - pierwszy obieg algorytmu
                        {
                            // With one candidate left, PodzielNaPolowe skips the halving and
                            // announces the final check.
                            ObecnyStan = Stan.PodzielNaPolowe;
                        }
                    }
                    break;

                case Stan.UzytkownikNie:
                    // A "no" after the final check means the last candidate was not the one, so
                    // the search ends without a result.
                    if (znalezionoJednoUrzadzenie)
                    {
                        descriptionLabel.Text = "Nie udało się zidentyfikować listwy bezpieczeństwa, którą jesteś zainteresowany pośród znalezionych listw. Sprawdź czy jest ona podłączona do zasilania i spróbuj ponownie wyszukać urządzenia, a następnie powtórz proces identyfikacji.";
                        // The last candidate was not heard, so none is left for ExitButton_Click
                        // to return.
                        wszystkie.Clear();
                        HideButtons();
                        Exit2Button.Content = "Wyjdź";
                    }

                    else
                    {
                        // The user did not hear the buzzer, so the polled half is dropped, and the
                        // unpolled devices stay as candidates.
                        foreach (Urzadzenie u in polowa)
                            wszystkie.Remove(u);

                        // For example, 5 candidates with a half of 2 leave 3 here, and another
                        // round follows.
                        if (wszystkie.Count > 1)
                        {
                            descriptionLabel.Text = "Szukamy listwy bezpieczeństwa!" + Environment.NewLine + "Skup się, nasłuchuj buzera części nieruchomej!";
                            MakeOKButton();
                            ObecnyStan = Stan.CzekamNaPotwierdzenieUzytkownikaPrzedOdpytaniem;
                        }

                        else // Człowiek powiedział że nie słyszy, w polu wszystkie jest jedna listwa a w polu polowa jest 0 listew - pierwszy obieg algorytmu
                        {
                            ObecnyStan = Stan.PodzielNaPolowe;
                        }
                    }
                    break;

                // Polls the same set again without changing the candidates.
                case Stan.UzytkownikPowtorz:
                    // The poller is given the same list again, because znalezionoJednoUrzadzenie
                    // and polowa are unchanged.
                    ObecnyStan = Stan.WywolajOdpytywanieUrzadzen;
                    break;
            }
        }

        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            // The click handlers only record the press, and the next tick acts on it.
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

        /// <summary>
        /// All three answer buttons are hidden while a poll runs or after the final message, so no
        /// flag can be set during that time.
        /// </summary>
        private void HideButtons()
        {
            noButton.Visibility = Visibility.Hidden;
            yesButton.Visibility = Visibility.Hidden;
            repeatButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// noButton is reused as the single OK button. Its content is set back to "Nie" in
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
            // noButton gets back its "Nie" text, since it served as "Ok" before.
            noButton.Content = "Nie";
            noButton.Visibility = Visibility.Visible;
            yesButton.Visibility = Visibility.Visible;
            repeatButton.Visibility = Visibility.Visible;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // A result is returned only after the search has narrowed the candidates to the final
            // check. Otherwise znalezioneUrzadzenie stays unset.
            if (znalezionoJednoUrzadzenie && wszystkie.Count > 0)
                znalezioneUrzadzenie = wszystkie.ElementAt(0);

            // znalezioneUrzadzenie is set before this flag, so the result is already in place when
            // the main window's timer sees the flag.
            flagaKoncaSafe = true;
            // Stopping the timer keeps ProcesIdentyfikacji from running after the window has
            // closed.
            Timer_100ms.Stop();
            this.Close();
        }

        private void MinimalizeButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }
    }
}
