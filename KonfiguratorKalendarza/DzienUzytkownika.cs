/*
 * Builds and drives one row of WPF controls for a user-chosen calendar day: day and month combos,
 * a weekday label, an on/off checkbox and a BRAK label shown instead of the combos while the row
 * is off. The Dzien, Miesiac and Wlaczone properties push values into the controls with the
 * matching handlers muted. User edits flow back through the SelectionChanged and Click handlers
 * into the fields and then out through the public delegates. CheckDzienCorrect keeps the day
 * within the month's length and the day list sized to match, and SetDzienTygodnia recomputes the
 * weekday after each change. PokazNaGridzie places the built controls into a grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObslugaPuszki;

namespace KonfiguratorKalendarza
{

    /// <summary>
    /// Keeps its controls private; outside code reads and writes only the day, month, on/off state
    /// and identifier, and learns of user edits through the delegates and SenderId.
    /// </summary>
    class DzienUzytkownika
    {

        #region Deklaracje pol
        /// <summary>
        /// Copied into the static SenderId by SetSenderId, so listeners can tell which row raised a
        /// delegate.
        /// </summary>
        public int Identyfikator { get; set; }

        private ComboBox dzienCombo;
        private ComboBox miesiacCombo;
        private CheckBox onOffCheckBox;
        private Label dzienTygodniaLabel;
        private Label brakLabel;

        /// <summary>
        /// Values mirrored by the controls: dzien is 1-based (combo index + 1), miesiac runs 1 to
        /// 12 once set through Miesiac, and dzienTygodnia runs from 0 (Sunday) to 6 (Saturday) as
        /// computed by SetDzienTygodnia.
        /// </summary>
        private int dzien;
        private int miesiac;
        private bool wlaczone;
        private int dzienTygodnia;

        /// <summary>
        /// Looked up when each instance is created, so Application.Current.MainWindow must already
        /// exist and hold these keys; FindResource throws when a key is not found.
        /// </summary>
        private Style comboStyle = Application.Current.MainWindow.FindResource("ComboStyle") as Style;
        private Style comboItemStyle = Application.Current.MainWindow.FindResource("ComboItem") as Style;

        /// <summary>
        /// Each property setter clears its flag while it changes a control, so the matching handler
        /// ignores the resulting event and does not report it as a user edit; CheckDzienCorrect
        /// also clears and restores the day flag.
        /// </summary>
        private bool isDzienComboSelectionChangedEnable;
        private bool isMiesiacComboSelectionChangedEnable;
        private bool isOnOffCheckBoxCheckedEnable;
        #endregion

        #region Deklaracje delegatów i pól statycznych
        public delegate void ClickDelegate();

        /// <summary>
        /// Run with no arguments after each user edit. The constructor points all three at
        /// SetSenderId; callers may replace them, but the handlers invoke them without a null
        /// check, so each must stay assigned.
        /// </summary>
        public ClickDelegate DzienUzytkownikaClickDelegate;
        public ClickDelegate MiesiacUzytkownikaClickDelegate;
        public ClickDelegate DzienUzytkownikaOnOffClickDelegate;

        /// <summary>
        /// Shared by every instance: holds the Identyfikator of whichever row last ran SetSenderId.
        /// </summary>
        public static int SenderId;
        #endregion

        #region Konstruktor
        /// <summary>
        /// Builds and styles the controls, wires their events and then sets day 1, month 1 and off
        /// through the properties, so the controls, weekday label and visibility all match the
        /// fields.
        /// </summary>
        public DzienUzytkownika(int id)
        {
            string[] miesiacStringTable = { "Styczeń", "Luty", "Marzec", "Kwiecień", "Maj", "Czerwiec", "Lipiec", "Sierpień", "Wrzesień", "Październik", "Listopad", "Grudzień" };
            // The day combo starts with 31 entries, 1 to 31; CheckDzienCorrect swaps in a shorter
            // array when the month has fewer days.
            int[] zakresDni = new int[31];
            for (int i = 0; i < 31; i++)
                zakresDni[i] = i + 1;

            dzienCombo = new ComboBox();
            miesiacCombo = new ComboBox();
            onOffCheckBox = new CheckBox();
            dzienTygodniaLabel = new Label();
            brakLabel = new Label();

            // Widths line up with the offsets in PokazNaGridzie: the 23-wide day combo, the month
            // combo at +25, the 27-wide weekday label at +96 and the checkbox at +125.
            ComboInit(dzienCombo, 23);
            ComboInit(miesiacCombo, 73);
            CheckBoxInit(onOffCheckBox, 28);
            LabelInit(dzienTygodniaLabel, 27);
            LabelInit(brakLabel, 115);

            brakLabel.Content = "BRAK";
            brakLabel.Background = new SolidColorBrush(Color.FromArgb(255, 38, 38, 42));
            // Overrides the faded foreground that LabelInit applies, so the weekday text is fully
            // opaque while the BRAK label keeps the faded color.
            dzienTygodniaLabel.Foreground = new SolidColorBrush(Color.FromArgb(255, 180, 180, 180));

            dzienCombo.ItemsSource = zakresDni;
            miesiacCombo.ItemsSource = miesiacStringTable;

            // Attached before the properties are set below; the setters mute these handlers while
            // writing the controls, so the initial values are not reported as user edits.
            dzienCombo.SelectionChanged += new SelectionChangedEventHandler(DzienCombo_SelectionChanged);
            miesiacCombo.SelectionChanged += new SelectionChangedEventHandler(MiesiacCombo_SelectionChanged);
            onOffCheckBox.Click += new RoutedEventHandler(OnOffCheckBox_Click);

            Identyfikator = id;
            isDzienComboSelectionChangedEnable = true;
            isMiesiacComboSelectionChangedEnable = true;
            isOnOffCheckBoxCheckedEnable = true;

            DzienUzytkownikaClickDelegate = new ClickDelegate(SetSenderId);
            MiesiacUzytkownikaClickDelegate = new ClickDelegate(SetSenderId);
            DzienUzytkownikaOnOffClickDelegate = new ClickDelegate(SetSenderId);

            // Dzien runs while miesiac is still 0, which CheckDzienCorrect counts as a 30-day
            // month, so the day list is first cut to 30 entries. Setting Miesiac to 1 next grows
            // it back to 31 and computes the weekday.
            Dzien = 1;
            Miesiac = 1;
            Wlaczone = false;
        }
        #endregion

        #region Funkcje pomocnicze
        /// <summary>
        /// Default target of all three delegates; records this row's Identyfikator in the shared
        /// static SenderId.
        /// </summary>
        private void SetSenderId()
        {
            SenderId = Identyfikator;
        }

        private void LabelInit(Label l, int width)
        {
            l.Width = width;
            l.Height = 28;
            l.HorizontalAlignment = HorizontalAlignment.Left;
            l.VerticalAlignment = VerticalAlignment.Top;
            l.HorizontalContentAlignment = HorizontalAlignment.Center;
            // Alpha 255-112 = 143, so labels get a semi-transparent gray.
            l.Foreground = new SolidColorBrush(Color.FromArgb(255-112, 180, 180, 180));
        }

        private void CheckBoxInit(CheckBox cb, int size)
        {
            cb.Width = size;
            cb.Height = size;
            cb.HorizontalAlignment = HorizontalAlignment.Left;
            cb.VerticalAlignment = VerticalAlignment.Top;
            // Looks the style up on every call, unlike the combo styles held in fields;
            // FindResource throws if the key is missing.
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
            combo.MaxHeight = 100;
            combo.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }
        #endregion

        #region Funkcje zdarzeń
        private void DzienCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(isDzienComboSelectionChangedEnable)
            {
                // SelectedIndex is 0-based, so index 0 gives day 1; the weekday is recomputed
                // before the delegate runs.
                dzien = dzienCombo.SelectedIndex + 1;
                SetDzienTygodnia();
                DzienUzytkownikaClickDelegate();
            }
        }

        private void MiesiacCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(isMiesiacComboSelectionChangedEnable)
            {
                // Switching to a shorter month may shorten the day list, so the day is clamped
                // before the weekday is computed. Example: day 31 followed by a switch to April
                // gives day 30 and a 30-entry list.
                miesiac = miesiacCombo.SelectedIndex + 1;
                CheckDzienCorrect();
                SetDzienTygodnia();
                MiesiacUzytkownikaClickDelegate();
            }
        }

        private void OnOffCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (isOnOffCheckBoxCheckedEnable)
            {
                // Stores the new state, swaps which controls are visible and only then notifies
                // through the delegate.
                wlaczone = onOffCheckBox.IsChecked.Value;
                OnOffUpdate(wlaczone);
                DzienUzytkownikaOnOffClickDelegate();
            }
        }
        #endregion

        #region Funkcje uaktualniające
        /// <summary>
        /// Hidden keeps each control's layout slot, so the BRAK label and the combos swap in place.
        /// The checkbox is never hidden, so a row that is off can still be switched on.
        /// </summary>
        private void OnOffUpdate(bool state)
        {
            if (state)
            {
                brakLabel.Visibility = Visibility.Hidden;
                dzienCombo.Visibility = Visibility.Visible;
                miesiacCombo.Visibility = Visibility.Visible;
                dzienTygodniaLabel.Visibility = Visibility.Visible;
            }
            else
            {
                brakLabel.Visibility = Visibility.Visible;
                dzienCombo.Visibility = Visibility.Hidden;
                miesiacCombo.Visibility = Visibility.Hidden;
                dzienTygodniaLabel.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region Funkcje rysujące
        /// <summary>
        /// Margins are offsets from leftMargin and topMargin. The BRAK label shares the day combo's
        /// position and, at 115 wide, spans most of the width before the checkbox at +125. After
        /// adding all five controls it applies the current on/off state, which also covers rows
        /// whose Wlaczone was set before they were shown.
        /// </summary>
        public void PokazNaGridzie(int leftMargin, int topMargin, Grid grid)
        {
            dzienCombo.Margin = new Thickness(leftMargin, topMargin, 0, 0);
            brakLabel.Margin = new Thickness(leftMargin, topMargin, 0, 0);
            miesiacCombo.Margin = new Thickness(leftMargin + 25, topMargin, 0, 0);
            dzienTygodniaLabel.Margin = new Thickness(leftMargin + 96, topMargin, 0, 0);
            onOffCheckBox.Margin = new Thickness(leftMargin + 125, topMargin, 0, 0);

            Grid.SetRow(dzienCombo, 0);
            Grid.SetColumn(dzienCombo, 0);

            grid.Children.Add(dzienCombo);
            grid.Children.Add(brakLabel);
            grid.Children.Add(miesiacCombo);
            grid.Children.Add(dzienTygodniaLabel);
            grid.Children.Add(onOffCheckBox);

            OnOffUpdate(wlaczone);
        }
        #endregion
        
        #region Właściwości
        /// <summary>
        /// Values above the current month's length are lowered to it by CheckDzienCorrect, so 31
        /// set while the month is February becomes 29.
        /// </summary>
        public int Dzien
        {
            get
            {
                return dzien;
            }
            set
            {
                isDzienComboSelectionChangedEnable = false;
                dzien = value;
                // True means the day list already has the month's length, so the selection and
                // weekday are set here. False means CheckDzienCorrect rebuilt the list and already
                // selected the day.
                if (CheckDzienCorrect())
                {
                    // CheckDzienCorrect turned the handler back on, so it is muted again here.
                    isDzienComboSelectionChangedEnable = false;
                    dzienCombo.SelectedIndex = dzien - 1;
                    SetDzienTygodnia();
                }
                isDzienComboSelectionChangedEnable = true;
            }
        }

        public int Miesiac
        {
            get
            {
                return miesiac;
            }
            set
            {
                isMiesiacComboSelectionChangedEnable = false;
                // Out-of-range months are clamped, not rejected: 13 becomes 12 and 0 becomes 1, so
                // SelectedIndex stays within the 12 names.
                if (value > 12)
                    miesiac = 12;
                else if (value < 1)
                    miesiac = 1;
                else
                    miesiac = value;
                miesiacCombo.SelectedIndex = miesiac - 1;
                // Runs after the month is stored, because CheckDzienCorrect reads miesiac to pick
                // the day count.
                CheckDzienCorrect();
                SetDzienTygodnia();
                isMiesiacComboSelectionChangedEnable = true;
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
                // The flag stays cleared while IsChecked is written, so OnOffCheckBox_Click does
                // not report this as a user click.
                isOnOffCheckBoxCheckedEnable = false;
                wlaczone = value;
                onOffCheckBox.IsChecked = wlaczone;
                OnOffUpdate(wlaczone);
                isOnOffCheckBoxCheckedEnable = true;
            }
        }
        #endregion

        #region Funkcje aktualizujące
        /// <summary>
        /// Derives the day count from miesiac: February always has 29 days, and any value outside 1
        /// to 12 counts as 30. It then clamps dzien and resizes the day list if needed. Returns
        /// false when it rebuilt the list and true when the list already matched. The day handler
        /// is muted throughout and left enabled on return, so callers that change the day combo
        /// afterwards must mute it again.
        /// </summary>
        private bool CheckDzienCorrect()
        {
            isDzienComboSelectionChangedEnable = false;
            int ilosc_dni;
            if (miesiac == 1 || miesiac == 3 || miesiac == 5 || miesiac == 7 || miesiac == 8 || miesiac == 10 || miesiac == 12)
                ilosc_dni = 31;
            else if (miesiac == 2)
                ilosc_dni = 29;
            else
                ilosc_dni = 30;

            if (dzien > ilosc_dni)
            {
                dzien = ilosc_dni;
                // Selected while the old, longer list is still in place; if the list is rebuilt
                // below, the selection is set again.
                dzienCombo.SelectedIndex = dzien - 1;
            }

            if (ilosc_dni != dzienCombo.Items.Count)
            {
                int[] zakresDni = new int[ilosc_dni];
                for (int i = 0; i < ilosc_dni; i++)
                    zakresDni[i] = i + 1;

                // Clearing ItemsSource first drops the old items; the mute keeps the selection
                // change this causes from overwriting dzien.
                dzienCombo.ItemsSource = null;
                dzienCombo.ItemsSource = zakresDni;
                dzienCombo.SelectedIndex = dzien - 1;

                isDzienComboSelectionChangedEnable = true;

                return false;
            }

            isDzienComboSelectionChangedEnable = true;
            return true;
        }

        /// <summary>
        /// January and February use the previous year (rok) in the leap-year terms, and poprawka is
        /// subtracted only from March onward. Worked example: 1 March 2024 gives rok 2024 and
        /// poprawka 2; 23*3/9 = 7, so 7+1+4+2024+506-20+5-2 = 2525, and 2525 % 7 = 5, which is
        /// Friday.
        /// </summary>
        private void SetDzienTygodnia()
        {
            int rok, poprawka;
            if (miesiac < 3)
            {
                rok = Ustawienia.Rok - 1;
                poprawka = 0;
            }
            else
            {
                rok = Ustawienia.Rok;
                poprawka = 2;
            }

            // Worked example: 1 January 2024 gives rok 2023 and poprawka 0; 23*1/9=2, so
            // 2+1+4+2024+505-20+5 = 2521, and 2521 % 7 = 1, which is Monday.
            dzienTygodnia = (23 * miesiac / 9 + dzien + 4 + Ustawienia.Rok + rok / 4 - rok / 100 + rok / 400 - poprawka) % 7;
            ShowDzienTygodnia();
        }

        /// <summary>
        /// Maps 0 to 6 onto two-letter weekday abbreviations, with Sunday at 0; any other value
        /// leaves the label empty.
        /// </summary>
        private void ShowDzienTygodnia()
        {
            string text = "";
            switch (dzienTygodnia)
            {
                case 0:
                    text = "ND";
                    break;
                case 1:
                    text = "PN";
                    break;
                case 2:
                    text = "WT";
                    break;
                case 3:
                    text = "ŚR";
                    break;
                case 4:
                    text = "CZ";
                    break;
                case 5:
                    text = "PT";
                    break;
                case 6:
                    text = "SB";
                    break;
            }

            dzienTygodniaLabel.Content = text;
        }
        #endregion
    }
}
