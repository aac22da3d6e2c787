/*
 * Builds one row of WPF controls for one of fourteen named days picked by an identifier 0–13: a
 * name label, a "dd.mm" date label, a weekday label and an on/off checkbox. The constructor
 * creates and styles the controls, then fills the labels through UstawDzien. UstawDzien writes
 * fixed dates directly and derives the Easter-dependent ones from the current year's Easter
 * Sunday. PokazNaGridzie places the row on a Grid. A user click copies the checkbox state into
 * wlaczone and calls a replaceable delegate, which by default records the row's identifier in the
 * static SenderId, while the Wlaczone setter updates field and checkbox from code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WspolneKlasy;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Application.Current.MainWindow must exist and hold the CheckBoxStyle resource before
    /// construction, because CheckBoxInit looks the style up there.
    /// </summary>
    class DzienUstawowoWolny
    {
        /// <summary>
        /// This parameterless callback runs after each user click, so a listener must read what it
        /// needs from the object or from SenderId.
        /// </summary>
        public delegate void ClickDelegate();
        private Label dzienLabel;
        private Label miesiacLabel;
        private Label dzienTygodniaLabel;
        private CheckBox onOffCheckBox;

        /// <summary>
        /// The flag is true except while the Wlaczone setter runs, and OnOffCheckBox_Click acts
        /// only when it is true.
        /// </summary>
        private bool wlaczone;
        private bool isOnOffCheckBoxCheckBoxEnabled;

        /// <summary>
        /// The field is public and can be reassigned, and the constructor points it at SetSenderId.
        /// Setting it to null makes the next handled click throw a NullReferenceException.
        /// </summary>
        public ClickDelegate DzienUstawowoWolnyOnOffClickDelegate;

        /// <summary>
        /// The field is static, so all rows write to the same value, which holds the identifier of
        /// the most recently clicked row.
        /// </summary>
        public static int SenderId;


        public int Identyfikator { get; set; }

        /// <summary>
        /// Any numerDnia outside 0–13 leaves the three labels empty. The controls must exist before
        /// UstawDzien runs, because it writes their Content.
        /// </summary>
        public DzienUstawowoWolny(int numerDnia)
        {
            dzienLabel = new Label();
            miesiacLabel = new Label();
            dzienTygodniaLabel = new Label();

            onOffCheckBox = new CheckBox();
            SetLabel(dzienLabel, 120);
            SetLabel(miesiacLabel, 50);
            SetLabel(dzienTygodniaLabel, 27);

            CheckBoxInit(onOffCheckBox, 28);
            onOffCheckBox.Click += OnOffCheckBox_Click;

            DzienUstawowoWolnyOnOffClickDelegate = SetSenderId;

            isOnOffCheckBoxCheckBoxEnabled = true;
            // Going through the setter instead of the field also unticks the checkbox, so the
            // control and wlaczone start in step.
            Wlaczone = false;

            Identyfikator = numerDnia;

            UstawDzien(numerDnia);
        }

        void OnOffCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (isOnOffCheckBoxCheckBoxEnabled)
            {
                // IsChecked.Value throws an InvalidOperationException if IsChecked is null.
                wlaczone = onOffCheckBox.IsChecked.Value;
                // The state is stored before the delegate fires, so a listener reading Wlaczone
                // sees the new value.
                DzienUstawowoWolnyOnOffClickDelegate();
            }
        }

        void SetSenderId()
        {
            SenderId = Identyfikator;
        }

        /// <summary>
        /// Recomputes all labels from DateTime.Now at the time of the call, so the Easter-based
        /// dates and every weekday follow the current year.
        /// </summary>
        public void Refresh()
        {
            UstawDzien(Identyfikator);
        }

        /// <summary>
        /// Cases 2, 3, 6 and 7 get dzien and miesiac from the Get* helpers, and the rest use fixed
        /// dates. There is no default branch, so an unknown identifier leaves the labels as they
        /// were.
        /// </summary>
        private void UstawDzien(int dzienWolny)
        {
            int dzien = 0, miesiac = 0;

            switch (dzienWolny)
            {
                case 0:
                    dzienLabel.Content = "Nowy Rok";
                    miesiacLabel.Content = ("01." + GetMiesiacString(1));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(1, 1);
                    break;

                case 1:
                    dzienLabel.Content = "Trzech Króli";
                    miesiacLabel.Content = ("06." + GetMiesiacString(1));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(6, 1);
                    break;

                case 2:
                    GetPierwszyDzienWielkanocy(ref dzien, ref miesiac);
                    dzienLabel.Content = "Wielkanoc";
                    miesiacLabel.Content = dzien.ToString().PadLeft(2, '0') + "." + GetMiesiacString(miesiac);
                    dzienTygodniaLabel.Content = SetDzienTygodnia(dzien, miesiac);
                    break;

                case 3:
                    GetDrugiDzienWielkanocy(ref dzien, ref miesiac);
                    dzienLabel.Content = "Wielkanoc";
                    miesiacLabel.Content = dzien.ToString().PadLeft(2, '0') + "." + GetMiesiacString(miesiac);
                    dzienTygodniaLabel.Content = SetDzienTygodnia(dzien, miesiac);
                    break;

                case 4:
                    dzienLabel.Content = "Święto Pracy";
                    miesiacLabel.Content = ("01." + GetMiesiacString(5));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(1, 5);
                    break;

                case 5:
                    dzienLabel.Content = "Konstytucji 3 Maja";
                    miesiacLabel.Content = ("03." + GetMiesiacString(5));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(3, 5);
                    break;

                case 6:
                    GetZieloneSwiatki(ref dzien, ref miesiac);
                    dzienLabel.Content = "Zielone Świątki";
                    miesiacLabel.Content = dzien.ToString().PadLeft(2, '0') + "." + GetMiesiacString(miesiac);
                    dzienTygodniaLabel.Content = SetDzienTygodnia(dzien, miesiac);
                    break;

                case 7:
                    GetbozeCialo(ref dzien, ref miesiac);
                    dzienLabel.Content = "Boże Ciało";
                    miesiacLabel.Content = dzien.ToString().PadLeft(2, '0') + "." + GetMiesiacString(miesiac);
                    dzienTygodniaLabel.Content = SetDzienTygodnia(dzien, miesiac);
                    break;

                case 8:
                    dzienLabel.Content = "Wniebowzięcie NMP";
                    miesiacLabel.Content = ("15." + GetMiesiacString(8));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(15, 8);
                    break;

                case 9:
                    dzienLabel.Content = "Wszystkich Świętych";
                    miesiacLabel.Content = ("01." + GetMiesiacString(11));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(1, 11);
                    break;

                case 10:
                    dzienLabel.Content = "Dz. Niepodległości";
                    miesiacLabel.Content = ("11." + GetMiesiacString(11));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(11, 11);
                    break;

                case 11:
                    dzienLabel.Content = "Wigilia";
                    miesiacLabel.Content = ("24." + GetMiesiacString(12));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(24, 12);
                    break;

                case 12:
                    dzienLabel.Content = "Boże Narodzenie";
                    miesiacLabel.Content = ("25." + GetMiesiacString(12));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(25, 12);
                    break;

                case 13:
                    dzienLabel.Content = "Boże Narodzenie";
                    miesiacLabel.Content = ("26." + GetMiesiacString(12));
                    dzienTygodniaLabel.Content = SetDzienTygodnia(26, 12);
                    break;
            }

        }

        /// <summary>
        /// Returns the month number as two digits, so 5 gives "05". A value outside 1–12 becomes
        /// "01".
        /// </summary>
        private string GetMiesiacString(int miesiac)
        {
            string[] miesiace = new string[] { "Styczeń", "Luty", "Marzec", "Kwiecień", "Maj", "Czerwiec", "Lipiec", "Sierpień", "Wrzesień", "Październik", "Listopad", "Grudzień" };

            if ((miesiac < 1) || (miesiac > 12))
                miesiac = 1;

            return miesiac.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Uses Gauss's method with the constants 24 and 5 that apply to Gregorian years 1900–2099,
        /// for the current year. For 2024, A = 10, B = 0 and C = 1, so M = (190 + 24) % 30 = 4 and
        /// N = (0 + 4 + 24 + 5) % 7 = 5. Then dzien = 22 + 4 + 5 = 31, giving 31 March.
        /// </summary>
        private void GetPierwszyDzienWielkanocy(ref int dzien, ref int miesiac)
        {
            int A, B, C, M, N;

            int rok = DateTime.Now.Year;

            A = rok % 19;
            B = rok % 4;
            C = rok % 7;

            M = (A * 19 + 24) % 30;
            N = (2 * B + 4 * C + 6 * M + 5) % 7;

            // These two cases pin the date to 19 and 18 April, where the general branch would give
            // 26 and 25 April.
            if ((M == 29) && (N == 6))
            {
                dzien = 19;
                miesiac = 4;
            }
            else if ((M == 28) && (N == 6))
            {
                dzien = 18;
                miesiac = 4;
            }
            else
            {
                dzien = 22 + M + N;

                // A day past 31 carries into April, so 22 + 10 + 3 = 35 becomes 4 April.
                if (dzien > 31)
                {
                    miesiac = 4;
                    dzien = dzien - 31;
                }
                else
                    miesiac = 3;
            }
        }
        /// <summary>
        /// Only the 31 March overflow needs handling here, which becomes 1 April (as in 2024),
        /// because the first day is at latest 25 April.
        /// </summary>
        private void GetDrugiDzienWielkanocy(ref int dzien, ref int miesiac)
        {
            GetPierwszyDzienWielkanocy(ref dzien, ref miesiac);

            dzien = dzien + 1;

            if (dzien > 31)
            {
                dzien = 1;
                miesiac = 4;
            }
        }
        /// <summary>
        /// Adds 49 days and carries through March (31), April (30) and May (31) in turn. For 2024,
        /// 31 + 49 = 80 in March becomes 49 in April, then 19 in May.
        /// </summary>
        private void GetZieloneSwiatki(ref int dzien, ref int miesiac)
        {
            GetPierwszyDzienWielkanocy(ref dzien, ref miesiac);

            dzien = dzien + 49;

            if ((miesiac == 3) && (dzien > 31))
            {
                dzien = dzien - 31;
                miesiac = 4;
            }

            if ((miesiac == 4) && (dzien > 30))
            {
                dzien = dzien - 30;
                miesiac = 5;
            }

            if ((miesiac == 5) && (dzien > 31))
            {
                dzien = dzien - 31;
                miesiac = 6;
            }
        }
        /// <summary>
        /// Adds 11 days to GetZieloneSwiatki's result and carries only from May into June. For
        /// 2024, 19 + 11 = 30 May.
        /// </summary>
        private void GetbozeCialo(ref int dzien, ref int miesiac)
        {
            GetZieloneSwiatki(ref dzien, ref miesiac);

            dzien = dzien + 11;

            if ((miesiac == 5) && (dzien > 31))
            {
                dzien = dzien - 31;
                miesiac = 6;
            }
        }

        /// <summary>
        /// Returns a two-letter weekday, with 0 mapping to ND. January and February use the
        /// previous year in the leap-day terms, and from March on the -2 correction applies. For 1
        /// May 2024, 115 / 9 = 12, and 12 + 1 + 4 + 2024 + 506 - 20 + 5 - 2 = 2530; 2530 % 7 = 3
        /// gives ŚR.
        /// </summary>
        private string SetDzienTygodnia(int dzien, int miesiac)
        {
            int rok, poprawka;

            if (miesiac < 3)
            {
                rok = DateTime.Now.Year - 1;
                poprawka = 0;
            }
            else
            {
                rok = DateTime.Now.Year;
                poprawka = 2;
            }

            int wynik = (((23 * miesiac) / 9) + dzien + 4 + DateTime.Now.Year + (rok / 4) - (rok / 100) + (rok / 400) - poprawka) % 7;

            switch (wynik)
            {
                case 0: return "ND";
                case 1: return "PN";
                case 2: return "WT";
                case 3: return "ŚR";
                case 4: return "CZ";
                case 5: return "PT";
                case 6: return "SB";
            }

            return "";
        }

        /// <summary>
        /// All labels share a height of 28, top-left alignment and a light grey foreground. Only
        /// the width differs: 120, 50 and 27.
        /// </summary>
        private void SetLabel(Label label, int width)
        {

            label.Width = width;
            label.Height = 28;
            label.HorizontalAlignment = HorizontalAlignment.Left;
            label.VerticalAlignment = VerticalAlignment.Top;
            label.HorizontalContentAlignment = HorizontalAlignment.Left;
            label.Foreground = new SolidColorBrush(Color.FromArgb(255, 180, 180, 180));
        }


        private void CheckBoxInit(CheckBox cb, int size)
        {
            cb.Width = size;
            cb.Height = size;
            cb.HorizontalAlignment = HorizontalAlignment.Left;
            cb.VerticalAlignment = VerticalAlignment.Top;
            // FindResource throws if the key is missing, and Application.Current.MainWindow must
            // already be set for this line to run.
            cb.Style = Application.Current.MainWindow.FindResource("CheckBoxStyle") as Style;
        }

        private void ComboInit(ComboBox combo, int width)
        {
            combo.Width = width;
            combo.Height = 28;
            combo.HorizontalAlignment = HorizontalAlignment.Left;
            combo.VerticalAlignment = VerticalAlignment.Top;
            combo.Style = Application.Current.MainWindow.FindResource("ComboStyle") as Style;
            combo.ItemContainerStyle = Application.Current.MainWindow.FindResource("ComboItem") as Style;
            combo.HorizontalContentAlignment = HorizontalAlignment.Center;
            combo.MaxHeight = 100;
        }

        /// <summary>
        /// Positions are fixed offsets from leftMargin: the date label at +111, the weekday at +143
        /// and the checkbox at +165. A WPF element can have only one parent, so a second call
        /// throws when the same controls are added again.
        /// </summary>
        public void PokazNaGridzie(int leftMargin, int topMargin, Grid grid)
        {

            dzienLabel.Margin = new Thickness(leftMargin, topMargin, 0, 0);

            miesiacLabel.Margin = new Thickness(leftMargin + 31 + 80, topMargin, 0, 0);

            dzienTygodniaLabel.Margin = new Thickness(leftMargin + 96 + 47, topMargin, 0, 0);

            onOffCheckBox.Margin = new Thickness(leftMargin + 125 + 40, topMargin, 0, 0);

            // Only dzienLabel gets an explicit row and column, but the other controls keep the
            // Grid defaults, which are also row 0 and column 0.
            Grid.SetRow(dzienLabel, 0);
            Grid.SetColumn(dzienLabel, 0);

            grid.Children.Add(dzienLabel);
            grid.Children.Add(miesiacLabel);
            grid.Children.Add(dzienTygodniaLabel);
            grid.Children.Add(onOffCheckBox);
        }

        /// <summary>
        /// The setter updates both the field and the checkbox. The guard is cleared for the
        /// duration, so any click handling during the update skips storing state and calling the
        /// delegate.
        /// </summary>
        public bool Wlaczone
        {
            get { return wlaczone; }
            set
            {
                isOnOffCheckBoxCheckBoxEnabled = false;

                wlaczone = value;
                onOffCheckBox.IsChecked = wlaczone;

                isOnOffCheckBoxCheckBoxEnabled = true;
            }
        }
    }
}
