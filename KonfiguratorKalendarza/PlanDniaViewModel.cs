/*
 * Builds the WPF controls in code for editing one day of the schedule. PlanDniaViewModel keeps a
 * day index that wraps around within 0–7 and turns it into a Polish day name; it also holds twelve
 * event rows. Each ZdarzeniePlanuDniaViewModel owns combo boxes for hour, minute and action, a ":"
 * label, a "BRAK" placeholder and an on/off checkbox, and places them on a Grid or removes them.
 * Setting a property from code moves the control while a flag keeps the control's handler quiet. A
 * change made by the user writes the field and calls a delegate, which by default stores that
 * row's Numer in the static SenderId.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace KonfiguratorKalendarza
{
    class PlanDniaViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Day index 0–7: 1–7 run from Monday to Sunday in DzienString, and 0 is the day off.
        /// </summary>
        int dzien;
        public ZdarzeniePlanuDniaViewModel[] ZdarzeniePlanuDnia = new ZdarzeniePlanuDniaViewModel[12];

        public PlanDniaViewModel()
        {
            for (int i = 0; i < 12; i++)
            {
                ZdarzeniePlanuDnia[i] = new ZdarzeniePlanuDniaViewModel(i);
                // Every view model starts on day 1, shown as "Poniedziałek".
                dzien = 1;
            }
        }

        public int Dzien
        {
            get
            {
                return dzien;
            }
            set
            {
                // Wraps instead of rejecting: any negative value becomes 7, and anything above 7
                // becomes 0. Stepping back from 0 (value -1) gives Sunday, 7, and stepping forward
                // from 7 (value 8) gives the day off, 0.
                if (value < 0)
                    dzien = 7;
                else if (value > 7)
                    dzien = 0;
                else
                    dzien = value;
            }
        }

        /// <summary>
        /// Zwraca opis dnia tygodnia
        /// </summary>
        public string DzienString
        {
            get
            {
                string dzienString = "";

                switch (dzien)
                {
                    case 1:
                        dzienString = "Poniedziałek";
                        break;
                    case 2:
                        dzienString = "Wtorek";
                        break;
                    case 3:
                        dzienString = "Środa";
                        break;
                    case 4:
                        dzienString = "Czwartek";
                        break;
                    case 5:
                        dzienString = "Piątek";
                        break;
                    case 6:
                        dzienString = "Sobota";
                        break;
                    case 7:
                        dzienString = "Niedziela";
                        break;
                    case 0:
                        dzienString = "Dzień wolny";
                        break;

                    // The setter keeps dzien within 0–7, so the empty string is returned only if
                    // that rule is bypassed.
                    default: break;
                }

                return dzienString;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


    class ZdarzeniePlanuDniaViewModel : INotifyPropertyChanged
    {
        ComboBox godzinaCombo;
        ComboBox  minutaCombo;
        ComboBox  akcjaCombo;
        CheckBox onOffCheckBox;
        Label brakLabel;
        Label dwuKropek;

        int godzina;
        int minuta;
        bool wlaczone;
        int akcja;

        /// <summary>
        /// Each flag is false only while a property setter changes its control. During that time
        /// the matching handler ignores the event, so the field is not written twice and the
        /// delegate is not called.
        /// </summary>
        bool isGodzinaComboSelectionChangeEnable;
        bool isMinutaComboSelectionChangeEnable;
        bool isAkcjaComboSelectionChangeEnable;
        bool isOnOffCheckedEnable;

        /// <summary>
        /// These are called after a change made by the user. Outside code can replace them. The
        /// handlers call Invoke with no null check, so each one must stay non-null.
        /// </summary>
        public ClickDelegate GodzinaSelectionChangeDelegate;
        public ClickDelegate MinutaSelectionChangeDelegate;
        public ClickDelegate AkcjaSelectionChangeDelegate;
        public ClickDelegate ZdarzenieDniaPlanuOnOffClickDelegate;

        /// <summary>
        /// This is shared by every row, so it holds only the Numer of the row that last got a
        /// change from the user.
        /// </summary>
        public static int SenderId;

        /// <summary>
        /// Field initializers run before the constructor body. Rows can therefore be created only
        /// once Application.Current.MainWindow is set and can resolve these keys; FindResource
        /// throws for a missing key.
        /// </summary>
        Style comboStyle = Application.Current.MainWindow.FindResource("ComboStyle") as Style;
        Style comboItemStyle = Application.Current.MainWindow.FindResource("ComboItem") as Style;

        public ZdarzeniePlanuDniaViewModel(int id)
        {
            string[] akcjaString = { "Odłącz", "Zamknij", "Otwórz" };
            string[] godzinaString = new string[24];
            string[] minutaString;

            for (int i = 0; i < 24; i++)
            {
                // The "00" format gives two digits, for example 7 → "07". The item index is
                // therefore equal to the hour, and the setters and handlers use SelectedIndex
                // directly as the value.
                godzinaString[i] = i.ToString("00");
            }

            minutaString = new string[60];
            for(int i = 0; i < 60; i++)
            {
                minutaString[i] = i.ToString("00");
            }

            godzinaCombo = new ComboBox();
            minutaCombo = new ComboBox();
            akcjaCombo = new ComboBox();
            onOffCheckBox = new CheckBox();
            brakLabel = new Label();
            dwuKropek = new Label();

            // Konfiguracja kontrolek
            ComboInit(godzinaCombo, 23);
            ComboInit(minutaCombo, 23);
            // The width sums fit the layout in PokazNaGridzie. Hour 23, colon 7 and minute 23 make
            // 53; with the 4-pixel gap, the action box starts at 57 and ends at 57 + 69 = 126.
            ComboInit(akcjaCombo, 69);
            CheckBoxInit(onOffCheckBox, 28);
            // Width 126 matches the span from the hour box to the end of the action box, so "BRAK"
            // covers that area when the row is off.
            LabelInit(brakLabel, 126);
            LabelInit(dwuKropek, 7);

            brakLabel.Content = "BRAK";
            dwuKropek.Content = ":";

            dwuKropek.Padding = new Thickness(0);
            brakLabel.Background = new SolidColorBrush(Color.FromArgb(255, 38, 38, 42));
            
            // Zdarzenia 

            godzinaCombo.ItemsSource = godzinaString;
            minutaCombo.ItemsSource = minutaString;
            // The action index maps 0 to "Odłącz", 1 to "Zamknij" and 2 to "Otwórz"; that index is
            // what Akcja stores.
            akcjaCombo.ItemsSource = akcjaString;

            godzinaCombo.SelectionChanged += GodzinaCombo_SelectionChanged;
            minutaCombo.SelectionChanged += MinutaCombo_SelectionChanged;
            akcjaCombo.SelectionChanged += AkcjaCombo_SelectionChanged;
            onOffCheckBox.Click += OnOffCheckBox_Click;

            Numer = id;

            isGodzinaComboSelectionChangeEnable = true;
            isMinutaComboSelectionChangeEnable = true;
            isAkcjaComboSelectionChangeEnable = true;
            isOnOffCheckedEnable = true;

            // These are assigned before the initial values are set below, so no handler can ever
            // find a null delegate.
            GodzinaSelectionChangeDelegate = SetSenderId;
            MinutaSelectionChangeDelegate = SetSenderId;
            AkcjaSelectionChangeDelegate = SetSenderId;
            ZdarzenieDniaPlanuOnOffClickDelegate = SetSenderId;

            // The setters choose index 0 in each combo box, so a new row shows 00:00 and "Odłącz".
            // Wlaczone = false then hides those boxes behind "BRAK". With the flags off, no
            // delegate runs.
            Godzina = 0;
            Minuta = 0;
            Akcja = 0;
            Wlaczone = false;
}

        public int Numer { get; set; }
        public int Godzina
        {
            get
            {
                return godzina;
            }
            set
            {
                // If the flag were left on, setting SelectedIndex would start
                // GodzinaCombo_SelectionChanged. That would call the delegate and change SenderId
                // for a change made in code.
                isGodzinaComboSelectionChangeEnable = false;
                godzina = value;
                godzinaCombo.SelectedIndex = godzina;
                isGodzinaComboSelectionChangeEnable = true;
            }
        }
        public int Minuta
        {
            get
            {
                return minuta;
            }
            set
            {
                isMinutaComboSelectionChangeEnable = false;
                minuta = value;
                minutaCombo.SelectedIndex = minuta;
                isMinutaComboSelectionChangeEnable = true;
            }
        }
        public int Akcja
        {
            get
            {
                return akcja;
            }
            set
            {
                isAkcjaComboSelectionChangeEnable = false;
                akcja = value;
                akcjaCombo.SelectedIndex = akcja;
                isAkcjaComboSelectionChangeEnable = true;
            }
        }
        public bool Wlaczone
        {
            get
            {
                return wlaczone;
            }
            set
            {
                // Unlike the other setters, this one also updates which controls are visible.
                isOnOffCheckedEnable = false;
                wlaczone = value;
                onOffCheckBox.IsChecked = wlaczone;
                OnOffUpdate(wlaczone);
                isOnOffCheckedEnable = true;
            }
        }

        private void OnOffCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (isOnOffCheckedEnable)
            {
                // Click changes IsChecked before this handler runs, so the new state is read here
                // and applied straight to the visibility.
                wlaczone = onOffCheckBox.IsChecked.Value;
                OnOffUpdate(wlaczone);
                ZdarzenieDniaPlanuOnOffClickDelegate.Invoke();
            }
        }

        private void AkcjaCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isAkcjaComboSelectionChangeEnable)
            {
                akcja = akcjaCombo.SelectedIndex;
                AkcjaSelectionChangeDelegate.Invoke();
            }
        }

        private void MinutaCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isMinutaComboSelectionChangeEnable)
            {
                minuta = minutaCombo.SelectedIndex;
                MinutaSelectionChangeDelegate.Invoke();
            }
        }

        private void GodzinaCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isGodzinaComboSelectionChangeEnable)
            {
                godzina = godzinaCombo.SelectedIndex;
                GodzinaSelectionChangeDelegate.Invoke();
            }
        }

        // Tryby wyświetlania w zależności o stanu kontrolki onOffCheckBox
        private void OnOffUpdate(bool state)
        {
            // Hidden keeps each control's space in the layout, unlike Collapsed. The row keeps its
            // width while the "BRAK" label is shown in place of the time and action.
            if (state)
            {
                brakLabel.Visibility = Visibility.Hidden;
                godzinaCombo.Visibility=Visibility.Visible;
                dwuKropek.Visibility = Visibility.Visible;
                minutaCombo.Visibility = Visibility.Visible;
                akcjaCombo.Visibility = Visibility.Visible;
            }
            else
            {
                brakLabel.Visibility = Visibility.Visible;
                godzinaCombo.Visibility = Visibility.Hidden;
                dwuKropek.Visibility = Visibility.Hidden;
                minutaCombo.Visibility = Visibility.Hidden;
                akcjaCombo.Visibility = Visibility.Hidden;
            }
        }

        private void SetSenderId()
        {
            // This is the default target for all four delegates. It records which row, 0–11, sent
            // the last change made by the user.
            SenderId = Numer;
        }


        #region Funkcje rysujące kontrolki

        private void LabelInit(Label l, int width)
        {
            // Left and top alignment with a fixed size let the margins set in PokazNaGridzie act
            // as absolute positions in the cell.
            l.Width = width;
            l.Height = 28;
            l.HorizontalAlignment = HorizontalAlignment.Left;
            l.VerticalAlignment = VerticalAlignment.Top;
            l.HorizontalContentAlignment = HorizontalAlignment.Center;
            l.VerticalContentAlignment = VerticalAlignment.Center;
            l.Foreground = new SolidColorBrush(Color.FromArgb(143, 180, 180, 180));
        }

        private void CheckBoxInit(CheckBox cb, int size)
        {
            cb.Width = size;
            cb.Height = size;
            cb.HorizontalAlignment = HorizontalAlignment.Left;
            cb.VerticalAlignment = VerticalAlignment.Top;
            cb.Style = Application.Current.MainWindow.FindResource("CheckBoxStyle") as Style;
        }

        private void ComboInit(ComboBox combo, int width)
        {
            combo.Width = width;
            combo.Height = 28;
            combo.HorizontalAlignment = HorizontalAlignment.Left;
            combo.VerticalAlignment = VerticalAlignment.Top;
            combo.Style = comboStyle;
            combo.ItemContainerStyle = comboItemStyle;
            combo.HorizontalContentAlignment = HorizontalAlignment.Center;
            // Limits the height of each combo box to 100.
            combo.MaxHeight = 100;
            combo.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }

        /// <summary>
        /// Offsets from leftMargin: the hour box at 0, the colon at 23, the minute box at 30 and
        /// the action box at 57, all set by the widths. The checkbox sits at 133, 7 pixels past the
        /// end of the action box at 126. A WPF element can belong to only one panel, so call
        /// UsunZGridu before adding the row to a different grid.
        /// </summary>
        public void PokazNaGridzie(int leftMargin, int topMargin, Grid grid)
        {
            godzinaCombo.Margin = new Thickness(leftMargin, topMargin, 0, 0);
            brakLabel.Margin = new Thickness(leftMargin, topMargin, 0, 0);
            dwuKropek.Margin = new Thickness(leftMargin + 23, topMargin, 0, 0);
            minutaCombo.Margin = new Thickness(leftMargin + 30, topMargin, 0, 0);
            akcjaCombo.Margin = new Thickness(leftMargin + 57, topMargin, 0, 0);
            onOffCheckBox.Margin = new Thickness(leftMargin + 133, topMargin, 0, 0);
            Grid.SetRow(godzinaCombo, 0);
            // The other controls keep the default row and column, 0, so all six share one cell and
            // are placed only by their margins.
            Grid.SetColumn(godzinaCombo, 0);

            grid.Children.Add(godzinaCombo);
            grid.Children.Add(brakLabel);
            grid.Children.Add(dwuKropek);
            grid.Children.Add(minutaCombo);
            grid.Children.Add(akcjaCombo);
            grid.Children.Add(onOffCheckBox);

            // Applies the current on/off state again, so a row added to the grid shows either the
            // time controls or "BRAK", never both.
            OnOffUpdate(wlaczone);
        }

        public void UsunZGridu(Grid grid)
        {
            // Removing a control that is not in this grid does nothing, so this can be called more
            // than once.
            grid.Children.Remove(godzinaCombo);
            grid.Children.Remove(brakLabel);
            grid.Children.Remove(dwuKropek);
            grid.Children.Remove(minutaCombo);
            grid.Children.Remove(akcjaCombo);
            grid.Children.Remove(onOffCheckBox);
        }

        #endregion

        /// <summary>
        /// The signature takes no arguments, so a handler learns which row changed only through
        /// SenderId.
        /// </summary>
        public delegate void ClickDelegate();

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
