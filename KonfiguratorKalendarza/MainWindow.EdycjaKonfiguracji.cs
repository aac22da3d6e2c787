/*
 * Keeps the device configuration held in brama in step with the window's editors: the hour-based
 * weekly plan (12 events per day), the astronomical plan (6 events per day, each with 7 per-mode
 * hour/minute pairs), 14 user days, 14 statutory-holiday toggles, the four relays and T1/T2. Show*
 * methods copy brama into the view models or combos. Change handlers copy one field back, using
 * the static SenderId of the view-model class to find the row. The shared isChangeEnable flag
 * turns write-back off while a Show* method is loading controls. For astro events, the selection
 * box of each trybCombo is replaced with a readable summary of the chosen mode and its time.
 */
using KonfiguratorKalendarza.Services;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObslugaUrzadzenia;
using Microsoft.Win32;
using WspolneKlasy;
using ObslugaPuszki;
using System.Windows.Controls.Primitives;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Copies the previous day's events into the day being edited, for whichever plan
        /// kalendarzModeCombo selects, updating both the on-screen view models and brama.
        /// </summary>
        private void SkopiujZdarzeniaButton_Click(object sender, RoutedEventArgs e)
        {
            // The source day is one before planDnia.Dzien, e.g. day 3 copies day 2, while day 0
            // takes its events from index 7 instead.
            int SkopiowanyDzien = planDnia.Dzien - 1 < 0 ? 7 : planDnia.Dzien - 1;

            if (kalendarzModeCombo.SelectedIndex == 0)
            {
                for (int i = 0; i < 12; i++)
                {
                    // Values go from brama into the row view model first and are then read back
                    // from it, so brama for the current day gets exactly what the view model holds
                    // after its setters run.
                    planDnia.ZdarzeniePlanuDnia[i].Godzina = brama.Plan.dzien[SkopiowanyDzien].zdarzenie[i].Godzina;
                    planDnia.ZdarzeniePlanuDnia[i].Minuta = brama.Plan.dzien[SkopiowanyDzien].zdarzenie[i].Minuta;
                    planDnia.ZdarzeniePlanuDnia[i].Akcja = brama.Plan.dzien[SkopiowanyDzien].zdarzenie[i].Akcja;
                    planDnia.ZdarzeniePlanuDnia[i].Wlaczone = brama.Plan.dzien[SkopiowanyDzien].zdarzenie[i].Active;

                    brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Godzina = planDnia.ZdarzeniePlanuDnia[i].Godzina;
                    brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Minuta = planDnia.ZdarzeniePlanuDnia[i].Minuta;
                    brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Akcja = planDnia.ZdarzeniePlanuDnia[i].Akcja;
                    brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Active = planDnia.ZdarzeniePlanuDnia[i].Wlaczone;
                }
            }
            else
            {
                // Astro rows carry the selected mode, the on/off flag and the action, plus an
                // hour/minute pair for each of the 7 modes.
                for (int i = 0; i < 6; i++)
                {
                    planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo.SelectedIndex = brama.PlanAstro.dzien[SkopiowanyDzien].zdarzenie[i].TrybSeleced;
                    planDniaAstro.ZdarzeniePlanuDnia[i].Wlaczone = brama.PlanAstro.dzien[SkopiowanyDzien].zdarzenie[i].Active;
                    planDniaAstro.ZdarzeniePlanuDnia[i].Akcja = brama.PlanAstro.dzien[SkopiowanyDzien].zdarzenie[i].Akcja;

                    brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].TrybSeleced = planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo.SelectedIndex;
                    brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Active = planDniaAstro.ZdarzeniePlanuDnia[i].Wlaczone;
                    brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Akcja = planDniaAstro.ZdarzeniePlanuDnia[i].Akcja;

                    // Each mode index j has its own hour and minute combo, and the combo's
                    // SelectedIndex is itself the stored value.
                    for (int j = 0; j < 7; j++)
                    {
                        planDniaAstro.ZdarzeniePlanuDnia[i].trybMinutaCombo[j].SelectedIndex = brama.PlanAstro.dzien[SkopiowanyDzien].zdarzenie[i].Tryb[j].Minuta;
                        planDniaAstro.ZdarzeniePlanuDnia[i].trybGodzinaCombo[j].SelectedIndex = brama.PlanAstro.dzien[SkopiowanyDzien].zdarzenie[i].Tryb[j].Godzina;

                        brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Tryb[j].Minuta = planDniaAstro.ZdarzeniePlanuDnia[i].trybMinutaCombo[j].SelectedIndex;
                        brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Tryb[j].Godzina = planDniaAstro.ZdarzeniePlanuDnia[i].trybGodzinaCombo[j].SelectedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Loads all 12 hour-plan events of the current day from brama into the row view models;
        /// nothing is written back here.
        /// </summary>
        private void ShowPlanDniaConfiguration()
        {
            for (int i = 0; i < 12; i++)
            {
                planDnia.ZdarzeniePlanuDnia[i].Godzina = brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Godzina;
                planDnia.ZdarzeniePlanuDnia[i].Minuta = brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Minuta;
                planDnia.ZdarzeniePlanuDnia[i].Akcja = brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Akcja;
                planDnia.ZdarzeniePlanuDnia[i].Wlaczone = brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Active;
            }
        }

        /// <summary>
        /// Loads the 6 astro events of planDniaAstro.Dzien from brama into the mode, on/off, action
        /// and per-mode hour/minute combos.
        /// </summary>
        private void ShowPlanDniaAstroConfiguration()
        {
            // Mutes GodzAstroSelectionChange and MinAstroSelectionChange, which would copy the
            // combos not yet loaded back into brama.
            isChangeEnable = false;
            for (int i = 0; i < 6; i++)
            {
                planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo.SelectedIndex = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].TrybSeleced;
                planDniaAstro.ZdarzeniePlanuDnia[i].Wlaczone = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Active;
                planDniaAstro.ZdarzeniePlanuDnia[i].Akcja = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Akcja;
                for (int j = 0; j < 7; j++)
                {
                    planDniaAstro.ZdarzeniePlanuDnia[i].trybMinutaCombo[j].SelectedIndex = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Tryb[j].Minuta;
                    planDniaAstro.ZdarzeniePlanuDnia[i].trybGodzinaCombo[j].SelectedIndex = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].Tryb[j].Godzina;
                }
            }
            // Turned back on unconditionally, so write-back is live after every call even if the
            // caller had it off.
            isChangeEnable = true;
        }




        /// <summary>
        /// Both view models are stepped together, so the plain and astro editors always show the
        /// same day index; other handlers rely on this when they mix planDnia.Dzien and
        /// planDniaAstro.Dzien. Both editors are reloaded whatever the current mode.
        /// </summary>
        private void PoprzedniDzienButton_Click(object sender, RoutedEventArgs e)
        {
            planDnia.Dzien--;
            planDniaAstro.Dzien--;

            DzienPlanuLabel.Content = planDnia.DzienString;

            ShowPlanDniaConfiguration();
            ShowPlanDniaAstroConfiguration();
        }

        /// <summary>
        /// Same as the previous-day handler but one day forward; any range limit on Dzien is left
        /// to the view models.
        /// </summary>
        private void NastepnyDzienButton_Click(object sender, RoutedEventArgs e)
        {
            planDnia.Dzien++;
            planDniaAstro.Dzien++;

            DzienPlanuLabel.Content = planDnia.DzienString;

            ShowPlanDniaConfiguration();
            ShowPlanDniaAstroConfiguration();
        }

        /// <summary>
        /// Turns on every event of the current day in the plan chosen by kalendarzModeCombo, in
        /// brama and on screen.
        /// </summary>
        private void WlaczWszystkieZdarzeniaButton_Click(object sender, RoutedEventArgs e)
        {
            if (kalendarzModeCombo.SelectedIndex == 0)
            {
                for (int i = 0; i < 12; i++)
                {
                    brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Active = true;
                    planDnia.ZdarzeniePlanuDnia[i].Wlaczone = true;
                }
            }
            else
            {
                for (int i = 0; i < 6; i++)
                {
                    // PlanAstro is indexed by planDnia.Dzien here and by planDniaAstro.Dzien just
                    // below; the two are equal because the day buttons move them together.
                    brama.PlanAstro.dzien[planDnia.Dzien].zdarzenie[i].Active = true;
                    planDniaAstro.ZdarzeniePlanuDnia[i].Wlaczone = true;

                    // Obsługa wyzwalania zdarzenia dla ComboBoxa trybComboBox
                    int tmpSeleceted = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[i].TrybSeleced;


                    // To jest bez sensu ale wymuszam update kontrolki bez tego nie dotaje się do tego zdarzenia w onload 
                    // Potem z powrotem przywracam stan kontrolki
                    planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo.SelectedIndex = 1;
                    // Going 1, then 0, then back to the saved value means at least one real
                    // selection change ends on that value: saved 0 gives 1→0, saved 1 gives 0→1,
                    // saved 4 gives 0→4. Because the saved value was read first, any handler that
                    // copies the combo back into brama during the 1 and 0 steps is overwritten by
                    // the last step.
                    TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);

                    planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo.SelectedIndex = 0;
                    TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);
                    
                    planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo.SelectedIndex = tmpSeleceted;
                    TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);
                }
            }

         }

        /// <summary>
        /// Turns off every event of the current day; unlike the turn-on path, the mode summaries
        /// are not redrawn.
        /// </summary>
        private void WylaczWszystkieZdarzeniaButton_Click(object sender, RoutedEventArgs e)
        {
            if (kalendarzModeCombo.SelectedIndex == 0)
            {
                for (int i = 0; i < 12; i++)
                {
                    brama.Plan.dzien[planDnia.Dzien].zdarzenie[i].Active = false;
                    planDnia.ZdarzeniePlanuDnia[i].Wlaczone = false;
                }
            }
            else
            {
                for (int i = 0; i < 6; i++)
                {
                    brama.PlanAstro.dzien[planDnia.Dzien].zdarzenie[i].Active = false;
                    planDniaAstro.ZdarzeniePlanuDnia[i].Wlaczone = false;
                }
            }
        }




        /// <summary>
        /// Each of the four hour-plan handlers reads ZdarzeniePlanuDniaViewModel.SenderId to pick
        /// the row, so SenderId must name the changed row before the call; each one copies a single
        /// field into brama for the current day.
        /// </summary>
        private void PlanDniaZdarzenieCheckedChange()
        {
            brama.Plan.dzien[planDnia.Dzien].zdarzenie[ZdarzeniePlanuDniaViewModel.SenderId].Active = planDnia.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaViewModel.SenderId].Wlaczone;
        }

        private void AkcjaSelectionChange()
        {
            brama.Plan.dzien[planDnia.Dzien].zdarzenie[ZdarzeniePlanuDniaViewModel.SenderId].Akcja = planDnia.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaViewModel.SenderId].Akcja;
        }

        private void MinutaSelectionChange()
        {
            brama.Plan.dzien[planDnia.Dzien].zdarzenie[ZdarzeniePlanuDniaViewModel.SenderId].Minuta = planDnia.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaViewModel.SenderId].Minuta;
        }

        private void GodzinaSelectionChange()
        {
            brama.Plan.dzien[planDnia.Dzien].zdarzenie[ZdarzeniePlanuDniaViewModel.SenderId].Godzina = planDnia.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaViewModel.SenderId].Godzina;
        }





        
        /// <summary>
        /// Copies the on/off state of the astro row named by SenderId into brama. When the row is
        /// turned on, it redraws that row's mode summary using the same three-step selection trick
        /// as the turn-all-on handler.
        /// </summary>
        private void PlanDniaZdarzenieAstroCheckedChange()
        {
            brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[ZdarzeniePlanuDniaAstroViewModel.SenderId].Active = planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].Wlaczone;
            if (planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].Wlaczone)
            { // Obsługa wyzwalania zdarzenia dla ComboBoxa trybComboBox
                int tmpSeleceted = brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[ZdarzeniePlanuDniaAstroViewModel.SenderId].TrybSeleced;


                // To jest bez sensu ale wymuszam update kontrolki bez tego nie dotaje się do tego zdarzenia w onload 
                // Potem z powrotem przywracam stan kontrolki
                planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo.SelectedIndex = 1;
                TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo);

                planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo.SelectedIndex = 0;
                TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo);

                planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo.SelectedIndex = tmpSeleceted;
                TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo);
            }
            
        }

        private void AkcjaAstroSelectionChange()
        {
            brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[ZdarzeniePlanuDniaAstroViewModel.SenderId].Akcja = planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].Akcja;
        }

        /// <summary>
        /// Stores the newly chosen mode of the sender row, then redraws the summary in
        /// SenderObject, which must be that row's trybCombo.
        /// </summary>
        private void TrybAstroSelectionChange()
        {
            brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[ZdarzeniePlanuDniaAstroViewModel.SenderId].TrybSeleced = planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybCombo.SelectedIndex;

            TrybComboContentPresenterUpdate(ZdarzeniePlanuDniaAstroViewModel.SenderObject);
        }
 
        
        /// <summary>
        /// Skipped while a Show* method is loading combos; otherwise copies all seven hour combos
        /// of the sender row, not only the one that changed.
        /// </summary>
        private void GodzAstroSelectionChange()
        {
            if (!isChangeEnable) return;
            for (int i = 0; i < 7; i++) brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[ZdarzeniePlanuDniaAstroViewModel.SenderId].Tryb[i].Godzina = planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybGodzinaCombo[i].SelectedIndex;
        }

        /// <summary>
        /// Same as the hour handler, for the seven minute combos of the sender row.
        /// </summary>
        private void MinAstroSelectionChange()
        {
            if (!isChangeEnable) return;
            for (int i = 0; i < 7; i++) brama.PlanAstro.dzien[planDniaAstro.Dzien].zdarzenie[ZdarzeniePlanuDniaAstroViewModel.SenderId].Tryb[i].Minuta = planDniaAstro.ZdarzeniePlanuDnia[ZdarzeniePlanuDniaAstroViewModel.SenderId].trybMinutaCombo[i].SelectedIndex;
        }

 
        // Podmiana zawartości kontrolki powoduje, że wymuszam jej odswierzenie 



        private void TrybComboContentPresenterUpdate(object sender)
        {
            
            // Any exception is swallowed and the combo keeps its previous display. That includes a
            // sender that is not a ComboBox and a failure inside ShowInTrybComboContentPresenter.
            try
            {
                // The first ContentPresenter in the combo's visual tree is taken as the selection
                // box to overwrite; the list is empty if the template has not produced one yet.
                List<ContentPresenter> ContentPresenterList = FindElement.FindVisualChild<ContentPresenter>((ComboBox)sender);

                if (ContentPresenterList.Count != 0)
                    ShowInTrybComboContentPresenter(ContentPresenterList[0], sender);
            }
            catch
            {
                return; // nie udało się pobrać elementu ContentPresenter
            }

      }

        // Aktualizuj kontrolki w comboBoxach trybComboBox
        private void ShowInTrybComboContentPresenter(ContentPresenter cp, object sender)
        {
            ComboBox combobox = (ComboBox)sender;
            // Finds the astro row that owns this combo. If no row owns it, zdarzenie is null and
            // the dereference in the switch throws, which the caller catches.
            ZdarzeniePlanuDniaAstroViewModel zdarzenie = System.Array.Find(planDniaAstro.ZdarzeniePlanuDnia, z => z.trybCombo == combobox);

            StackPanel panel = new StackPanel();


            TextBlock tb = new TextBlock();
            tb.Margin = new Thickness(10, 5, 5, 5);
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;


            panel.Orientation = Orientation.Horizontal;
            panel.Margin = new Thickness(0);

            // This number is what remains shown for an index outside 0–6, such as -1 when nothing
            // is selected.
            tb.Text = combobox.SelectedIndex.ToString();

            // Modes 0–6 are: at a fixed time, before sunrise, after sunrise, at sunrise but not
            // before a time, before sunset, after sunset, and at sunset but not after a time. Each
            // mode uses the hour/minute combos at its own index. For example, mode 4 with hour
            // index 1 and minute index 30 shows "01 : 30   przed zachodem słońca".
            switch (combobox.SelectedIndex)
            {
                case 0:
                    // The times shown are those of the event whose trybCombo was passed in.
                    tb.Text = "O godzinie   " + GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]);
                    break;

                case 1:
                    tb.Text = GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]) + "   przed wschodem słońca";
                    break;

                case 2:
                    tb.Text = GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]) + "   po wschodzie słońca";
                    break;

                case 3:
                    tb.Text = "O wschodzie słońca, ale nie przed   " + GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]);
                    break;

                case 4:
                    tb.Text = GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]) + "   przed zachodem słońca";
                    break;

                case 5:
                    tb.Text = GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]) + "   po zachodzie słońca";
                    break;

                case 6:
                    tb.Text = "O zachodzie słońca, ale nie po   " + GetGodzMinComboValue(zdarzenie.trybGodzinaCombo[combobox.SelectedIndex]) + " : " + GetGodzMinComboValue(zdarzenie.trybMinutaCombo[combobox.SelectedIndex]);
                    break;
            }

            panel.Children.Add(tb);

            // Replacing the presenter's content shows the summary in the closed combo in place of
            // the selected item.
            cp.Content = panel;
        }

        private string GetGodzMinComboValue(ComboBox combo)
        {
            // The index is formatted with two digits, so index 5 shows "05"; with no selection, -1
            // shows "-01".
            return combo.SelectedIndex.ToString("00");
        }






        /// <summary>
        /// Switches the editor between the hour plan (index 0) and the astro plan. The other plan
        /// is reset and the chosen one is initialised and reloaded from brama.
        /// </summary>
        private void kalendarzModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns while planDniaAstro is still null, so a selection change raised before the
            // view model exists does nothing.
            if (planDniaAstro == null || planDniaAstro == null) return;
            if (kalendarzModeCombo.SelectedIndex==0)
            {
                PlanTygodniowyAstroReset();
                PlanTygodniowyInit();
                ShowPlanDniaConfiguration();
                // Only the send button for the plan being edited is enabled, and the two buttons
                // are always set in opposite states.
                WyslijPlanGodzButton.IsEnabled = true;
                WyslijPlanAstroButton.IsEnabled = false;
            }
            else
            {
                PlanTygodniowyReset();
                PlanTygodniowyAstroInit();
                ShowPlanDniaAstroConfiguration();
                WyslijPlanGodzButton.IsEnabled = false;
                WyslijPlanAstroButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Loads the 14 user days (month, day, on/off) from brama into their view models.
        /// </summary>
        private void ShowDzienUzytkownikaConfiguration()
        {
            for (int i = 0; i < 14; i++)
            {
                dzienUzytkownika[i].Miesiac = brama.DzienUzytkownika[i].Miesiac;
                dzienUzytkownika[i].Dzien = brama.DzienUzytkownika[i].Dzien;
                dzienUzytkownika[i].Wlaczone = brama.DzienUzytkownika[i].Wlaczone;
            }
        }

        /// <summary>
        /// Rebuilds the day-of-month list to match the month selected in miesiacCombo and keeps the
        /// earlier selection where it still fits.
        /// </summary>
        private void DzienComboUpdate(ComboBox dzienCombo, ComboBox miesiacCombo)
        {
            int OldSelectedIndex;
            // SelectedIndex is 0-based, so index 0 is month 1. With no month selected, -1 gives
            // month 0, which falls through to the 30-day list.
            int miesiac = miesiacCombo.SelectedIndex + 1;

            if (dzienCombo.HasItems)
                OldSelectedIndex = dzienCombo.SelectedIndex;
            else
                OldSelectedIndex = 0; 

 
            if (miesiac == 1 || miesiac == 3 || miesiac == 5 || miesiac == 7 || miesiac == 8 || miesiac == 10 || miesiac == 12)
            {
                int[] numery = new int[31];

                for (int i = 0; i < 31; i++)
                    numery[i] = i + 1;

                dzienCombo.ItemsSource = null;
                dzienCombo.ItemsSource = numery;
            }
            else if (miesiac == 2)
            {
                // February always gets 29 days, so 29 February can be chosen in any year.
                int[] numery = new int[29];

                for (int i = 0; i < 29; i++)
                    numery[i] = i + 1;

                dzienCombo.ItemsSource = null;
                dzienCombo.ItemsSource = numery;
            }
            else
            {
                int[] numery = new int[30];

                for (int i = 0; i < 30; i++)
                    numery[i] = i + 1;

                dzienCombo.ItemsSource = null;
                dzienCombo.ItemsSource = numery;
            }

            // Clamps the old selection to the new list, e.g. day 31 (index 30) becomes day 30
            // (index 29) on switching to April. An old index of -1 is kept as is.
            if (OldSelectedIndex > dzienCombo.Items.Count - 1)
                dzienCombo.SelectedIndex = dzienCombo.Items.Count - 1;
            else
                dzienCombo.SelectedIndex = OldSelectedIndex;


        }

        /// <summary>
        /// This and the next handler set the on/off flag of all 14 user days in both brama and the
        /// view models.
        /// </summary>
        private void WylaczWszystkieDniUzytkownikaButton_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 14; i++)
            {
                brama.DzienUzytkownika[i].Wlaczone = false;
                dzienUzytkownika[i].Wlaczone = false;
            }
        }

        private void WlaczWszystkieDniUzytkownikaButton_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 14; i++)
            {
                brama.DzienUzytkownika[i].Wlaczone = true;
                dzienUzytkownika[i].Wlaczone = true;
            }
        }

        /// <summary>
        /// The user-day and holiday handlers below use the static SenderId of their view-model
        /// class to pick the row, and each copies one field into brama.
        /// </summary>
        private void DzienUzytkownikaComboChange()
        {
            brama.DzienUzytkownika[DzienUzytkownika.SenderId].Dzien = dzienUzytkownika[DzienUzytkownika.SenderId].Dzien;
        }

        private void MiesiacUzytkownikaComboChange()
        {
            brama.DzienUzytkownika[DzienUzytkownika.SenderId].Miesiac = dzienUzytkownika[DzienUzytkownika.SenderId].Miesiac;
        }

        private void OnOffUzytkownikaComboChange()
        {
            brama.DzienUzytkownika[DzienUzytkownika.SenderId].Wlaczone = dzienUzytkownika[DzienUzytkownika.SenderId].Wlaczone;
        }

        private void OnOffDniUstawowoWolneComboChange()
        {
            brama.DzienUstawowoWolny[DzienUstawowoWolny.SenderId] = dzienUstawowoWolny[DzienUstawowoWolny.SenderId].Wlaczone;
        }

        /// <summary>
        /// Loads the 14 statutory-holiday flags from brama into their view models.
        /// </summary>
        private void ShowDniUstawowoWolneConfiguration()
        {
            for (int i = 0; i < 14; i++)
                dzienUstawowoWolny[i].Wlaczone = brama.DzienUstawowoWolny[i];
        }

        private void WlaczWszystkieDniUstWolneButton_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 14; i++)
            {
                dzienUstawowoWolny[i].Wlaczone = true;
                brama.DzienUstawowoWolny[i] = true;
            }
        }

        private void WylaczWszystkieDniUstWolneButton_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 14; i++)
            {
                dzienUstawowoWolny[i].Wlaczone = false;
                brama.DzienUstawowoWolny[i] = false;
            }
        }

        /// <summary>
        /// Mutes the relay and T1/T2 handlers while the combos are filled from brama; otherwise
        /// each assignment would write the value straight back.
        /// </summary>
        private void ShowKonfiguracjaOdbiornikaConfiguration()
        {
            isChangeEnable = false;
            // The relay states are cast to int, so the order of the combo items must match the
            // numeric values of Brama.StanPrzekaznika.
            przekaznik1Combo.SelectedIndex = (int)brama.Przekaznik_1;
            przekaznik2Combo.SelectedIndex = (int)brama.Przekaznik_2;
            przekaznik3Combo.SelectedIndex = (int)brama.Przekaznik_3;
            przekaznik4Combo.SelectedIndex = (int)brama.Przekaznik_4;
            t1Combo.SelectedIndex = brama.T1;
            t2Combo.SelectedIndex = brama.T2;
            isChangeEnable = true;
        }

        /// <summary>
        /// Each relay and T1/T2 handler writes to brama only after initialisation and only when
        /// isChangeEnable is set, so loading and start-up selections are not stored.
        /// </summary>
        private void przekaznik1Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(isInitialized && isChangeEnable)
                brama.Przekaznik_1 = (Brama.StanPrzekaznika)przekaznik1Combo.SelectedIndex;
        }

        private void przekaznik2Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInitialized && isChangeEnable)
                brama.Przekaznik_2 = (Brama.StanPrzekaznika)przekaznik2Combo.SelectedIndex;
        }

        private void przekaznik3Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInitialized && isChangeEnable)
                brama.Przekaznik_3 = (Brama.StanPrzekaznika)przekaznik3Combo.SelectedIndex;
        }

        private void przekaznik4Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInitialized && isChangeEnable)
                brama.Przekaznik_4 = (Brama.StanPrzekaznika)przekaznik4Combo.SelectedIndex;
        }

        private void t1Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInitialized && isChangeEnable)
                brama.T1 = t1Combo.SelectedIndex;
        }

        private void t2Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInitialized && isChangeEnable)
                brama.T2 = t2Combo.SelectedIndex;
        }

        /// <summary>
        /// Restores the grid's current cell from UrzadzeniaGridCellInfo once the grid has loaded.
        /// </summary>
        private void UrzadzeniaDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            UrzadzeniaDataGrid.CurrentCell = UrzadzeniaGridCellInfo;
        }
    }
}
