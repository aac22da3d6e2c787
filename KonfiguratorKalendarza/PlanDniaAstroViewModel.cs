/*
 * Provides a per-weekday plan of six events timed by clock or by sunrise and sunset.
 * PlanDniaAstroViewModel holds the six event rows and a day index that wraps between 0 and 7.
 * ZdarzeniePlanuDniaAstroViewModel builds one event's WPF controls: a mode combo whose seven items
 * embed their own hour and minute combos, an action combo, an on/off checkbox and a BRAK
 * placeholder. User edits update fields and run public delegates that by default write the row's
 * Numer into a shared static SenderId. PokazNaGridzie and UsunZGridu add and remove a row's
 * controls in a grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Holds six event rows, created with Numer 0 to 5, for the day held in Dzien.
    /// </summary>
    class PlanDniaAstroViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Fixed at six entries; the constructor fills every slot, so no entry is null after
        /// construction.
        /// </summary>
        public ZdarzeniePlanuDniaAstroViewModel[] ZdarzeniePlanuDnia = new ZdarzeniePlanuDniaAstroViewModel[6];

        private int dzien;

        #region Konstruktor i właściwości
        public PlanDniaAstroViewModel()
        {
            for (int i = 0; i < 6; i++)
            {
                ZdarzeniePlanuDnia[i] = new ZdarzeniePlanuDniaAstroViewModel(i);
                dzien = 1;
            }
        }

        /// <summary>
        /// Wraps rather than clamps: -1 becomes 7 and 8 becomes 0, so stepping by one from either
        /// end cycles through 0 to 7. Values further out also land on 7 or 0, not on a remainder;
        /// for example, 10 becomes 0.
        /// </summary>
        public int Dzien
        {
            get { return dzien; }
            set
            {
                if (value < 0)
                    dzien = 7;
                else if (value > 7)
                    dzien = 0;
                else
                    dzien = value;
            }
        }

        /// <summary>
        /// 1 to 7 give day names from Monday to Sunday and 0 gives the free-day label; because
        /// Dzien keeps the field within 0 to 7, every stored value has a name.
        /// </summary>
        public string DzienString
        {
            get
            {
                string text = "";
                switch (dzien)
                {
                    case 1:
                        text = "Poniedziałek";
                        break;
                    case 2:
                        text = "Wtorek";
                        break; ;
                    case 3:
                        text = "Środa";
                        break;
                    case 4:
                        text = "Czwartek";
                        break;
                    case 5:
                        text = "Piątek";
                        break;
                    case 6:
                        text = "Sobota";
                        break;
                    case 7:
                        text = "Niedziela";
                        break;
                    case 0:
                        text = "Dzień wolny";
                        break;
                }
                return text;
            }
        }
        #endregion

        #region Delegaty/Eventy
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }


    /// <summary>
    /// One plan event row. The selected index of trybCombo is the timing mode, 0 to 6. Item i holds
    /// trybGodzinaCombo[i] and trybMinutaCombo[i], so each mode keeps its own hour and minute.
    /// akcja is an index into the three action names.
    /// </summary>
    class ZdarzeniePlanuDniaAstroViewModel : INotifyPropertyChanged
    {
        #region Pola
        /// <summary>
        /// Public so outside code can read or set the mode and the per-mode times directly. These
        /// selections have no mute flag, so setting them from code still runs the delegates.
        /// </summary>
        public ComboBox trybCombo;
        private ComboBox akcjaCombo;
        public ComboBox[] trybGodzinaCombo;
        public ComboBox[] trybMinutaCombo;
        private CheckBox onOffCheckBox;
        private Label brakLabel;



        /// <summary>
        /// Field copies of the controls: akcja holds the action index 0 to 2, and tryb holds the
        /// selected mode index.
        /// </summary>
        private bool wlaczone;
        private int akcja;
        private int tryb;
        #endregion

        #region Dodatkowe zmienne
        /// <summary>
        /// Cleared by the Akcja and Wlaczone setters while they change their controls, so the
        /// handlers skip those events.
        /// </summary>
        private bool isAkcjaComboSelectionChangeEnable;
        private bool isOnOffCheckedEnable;

        /// <summary>
        /// FindResource throws for a missing key, so every instance needs
        /// Application.Current.MainWindow to hold ComboStyle and ComboItem.
        /// </summary>
        private Style comboStyle = Application.Current.MainWindow.FindResource("ComboStyle") as Style;
        private Style comboItemStyle = Application.Current.MainWindow.FindResource("ComboItem") as Style;
        #endregion

        #region Konstruktor i właściwości
        /// <summary>
        /// TrybComboInit must run first because it creates trybCombo, which the event wiring below
        /// and OnOffUpdate inside Wlaczone both use. The delegates are assigned before Akcja and
        /// Wlaczone are set, and those setters mute their handlers, so the initial values are not
        /// reported.
        /// </summary>
        public ZdarzeniePlanuDniaAstroViewModel(int id)
        {
            // Action names at indices 0 to 2 (disconnect, close, open); Akcja stores the index,
            // not the text.
            string[] akcjaStringTable = { "Odłącz", "Zamknij", "Otwórz" };

            akcjaCombo = new ComboBox();
            onOffCheckBox = new CheckBox();
            brakLabel = new Label();

            TrybComboInit();
            ComboInit(akcjaCombo, 70);
            CheckBoxInit(onOffCheckBox, 34);
            // At width 320 the BRAK label spans the mode and action combos, which together reach
            // leftMargin + 323 in PokazNaGridzie.
            LabelInit(brakLabel, 320);

            brakLabel.Content = "BRAK";
            brakLabel.Background = new SolidColorBrush(Color.FromArgb(255, 38, 38, 42));

            akcjaCombo.ItemsSource = akcjaStringTable;

            trybCombo.SelectionChanged += new SelectionChangedEventHandler(TrybCombo_SelectionChanged);
            akcjaCombo.SelectionChanged += new SelectionChangedEventHandler(AkcjaCombo_SelectionChanged);
            onOffCheckBox.Click += new RoutedEventHandler(OnOffCheckBox_Click);

            Numer = id;
            isAkcjaComboSelectionChangeEnable = true;
            isOnOffCheckedEnable = true;

            TrybSelectionChangeDelegate = new ClickDelegate(SetSenderId);
            AkcjaSelectionChangeDelegate = new ClickDelegate(SetSenderId);
            ZdarzenieDniaPlanuOnOffClickDelegate = new ClickDelegate(SetSenderId);
            GodzComboTrybChangeDelegate = new ClickDelegate(SetSenderId);
            MinComboTrybChangeDelegate = new ClickDelegate(SetSenderId);

            Akcja = 0;
            Wlaczone = false;
        }

        /// <summary>
        /// Index given at construction; SetSenderId copies it into the static SenderId.
        /// </summary>
        public int Numer { get; set; }

        public int Akcja
        {
            get
            {
                return akcja;
            }
            set
            {
                // The index goes straight into SelectedIndex with the handler muted, so
                // AkcjaSelectionChangeDelegate does not run for values set from code.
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
                // Updates the checkbox and visibility together; OnOffUpdate needs trybCombo, which
                // TrybComboInit creates before the constructor sets this property.
                isOnOffCheckedEnable = false;
                wlaczone = value;
                onOffCheckBox.IsChecked = wlaczone;
                OnOffUpdate(wlaczone);
                isOnOffCheckedEnable = true;
            }
        }
        #endregion

        #region Funkcje obsługujące eventy
        private void OnOffCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (isOnOffCheckedEnable)
            {
                // Reads the toggled state, swaps the visible controls and then notifies through
                // ZdarzenieDniaPlanuOnOffClickDelegate.
                wlaczone = onOffCheckBox.IsChecked.Value;
                OnOffUpdate(wlaczone);
                ZdarzenieDniaPlanuOnOffClickDelegate();
            }
        }

        /// <summary>
        /// Shared by all seven hour combos; by default the listener learns only the row, through
        /// SenderId, not which mode's hour changed.
        /// </summary>
        private void GodzTrybCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GodzComboTrybChangeDelegate();
        }

        private void MinTrybCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MinComboTrybChangeDelegate();
        }

        /// <summary>
        /// No mute flag here: any change of the mode selection, whether from the user or from code,
        /// stores the index, records the sending combo in the static SenderObject and runs
        /// TrybSelectionChangeDelegate.
        /// </summary>
        private void TrybCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tryb = trybCombo.SelectedIndex;
            SenderObject = sender;
            TrybSelectionChangeDelegate();
        }

        private void AkcjaCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isAkcjaComboSelectionChangeEnable)
            {
                akcja = akcjaCombo.SelectedIndex;
                AkcjaSelectionChangeDelegate();
            }
        }
        #endregion

        #region Funkcje pomocnicze
        /// <summary>
        /// Collapsed removes the hidden controls from layout. The checkbox always stays visible so
        /// the row can be switched back on.
        /// </summary>
        private void OnOffUpdate(bool state)
        {
            if (state)
            {
                brakLabel.Visibility = System.Windows.Visibility.Collapsed;
                trybCombo.Visibility = System.Windows.Visibility.Visible;
                akcjaCombo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                brakLabel.Visibility = System.Windows.Visibility.Visible;
                trybCombo.Visibility = System.Windows.Visibility.Collapsed;
                akcjaCombo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Default target of all five delegates; writes Numer into this class's own static
        /// SenderId, which is separate from the one in DzienUzytkownika.
        /// </summary>
        private void SetSenderId()
        {
            SenderId = Numer;
        }

        /// <summary>
        /// Builds seven hour and minute combo pairs and seven trybCombo items, where item i holds
        /// pair i. In order, the modes are: at a set time; before sunrise; after sunrise; at
        /// sunrise but not before a time; before sunset; after sunset; at sunset but not after a
        /// time. This item order defines the mode numbers 0 to 6 that TrybCombo_SelectionChanged
        /// stores.
        /// </summary>
        private void TrybComboInit()
        {
            string[] godzinyStringTable = new string[24];
            for (int i = 0; i < 24; i++)
            {
                // Format "00" pads to two digits, so 7 becomes "07"; each entry's index equals its
                // hour.
                godzinyStringTable[i] = i.ToString("00");
            }

            string[] minutyStringTable = new string[60];
            for (int i = 0; i < 60; i++)
            {
                minutyStringTable[i] = i.ToString("00");
            }

            // Seven pairs, one per mode: a WPF element can have only one parent, so each item
            // needs its own pair.
            trybGodzinaCombo = new ComboBox[7];
            trybMinutaCombo = new ComboBox[7];

            trybCombo = new ComboBox();
            ComboInit(trybCombo, 250);
            // Set after ComboInit, which applies MaxHeight 100 and centered content, so these
            // overrides for the mode combo must follow that call.
            trybCombo.MaxHeight = 140;
            trybCombo.HorizontalContentAlignment = HorizontalAlignment.Left;

            for (int i = 0; i < 7; i++)
            {
                // SelectedIndex 0 is set in the initializer before SelectionChanged is attached,
                // so building the combos does not run GodzTrybCombo_SelectionChanged, whose
                // delegate is not yet assigned at this point.
                trybGodzinaCombo[i] = new ComboBox() {
                    Name = "tryb" + i.ToString() + "GodzinaCombo",
                    Margin = new Thickness(1, 3, 1, 3),
                    Width = 24,
                    Height = 25,
                    MaxHeight = 100,
                    Style = comboStyle,
                    ItemContainerStyle = comboItemStyle,
                    Foreground = new SolidColorBrush(Color.FromArgb(255, 153, 150, 150)),
                    ItemsSource = godzinyStringTable,
                    SelectedIndex = 0 };
                // Replaces the gray brush from the initializer, so the hour text ends up white.
                trybGodzinaCombo[i].Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                trybGodzinaCombo[i].SelectionChanged += new SelectionChangedEventHandler(GodzTrybCombo_SelectionChanged);

                // Minute combos get a right margin of 5 where hour combos get 1, which puts space
                // between the time and the text after it.
                trybMinutaCombo[i] = new ComboBox() {
                    Name = "tryb" + i.ToString() + "MinutaCombo",
                    Margin = new Thickness(1, 3, 5, 3),
                    Width = 24,
                    Height = 25,
                    MaxHeight = 100,
                    Style = comboStyle,
                    ItemContainerStyle = comboItemStyle,
                    Foreground = new SolidColorBrush(Color.FromArgb(255, 153, 150, 150)),
                    ItemsSource = minutyStringTable,
                    SelectedIndex = 0 };
                // Replaces the gray brush from the initializer, so the minute text ends up white.
                trybMinutaCombo[i].Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                trybMinutaCombo[i].SelectionChanged += new SelectionChangedEventHandler(MinTrybCombo_SelectionChanged);
            }

            // Items with text before the time give that text a 3-pixel margin on each side; items
            // with the time first need none.
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        new TextBlock()
                        {
                            Text = "O godzinie",
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(3, 0, 3, 0)
                        },
                        trybGodzinaCombo[0],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[0]
                    }
                }
            });
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        trybGodzinaCombo[1],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[1],
                        new TextBlock()
                        {
                            Text = "przed wschodem słońca",
                            VerticalAlignment = VerticalAlignment.Center
                        }
                    }
                }
            });
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        trybGodzinaCombo[2],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[2],
                        new TextBlock()
                        {
                            Text = "po wschodzie słońca",
                            VerticalAlignment = VerticalAlignment.Center
                        }
                    }
                }
            });
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        new TextBlock()
                        {
                            Text = "O wschodzie słońca, ale nie przed",
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(3, 0, 3, 0)
                        },
                        trybGodzinaCombo[3],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[3]
                    }
                }
            });
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        trybGodzinaCombo[4],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[4],
                        new TextBlock()
                        {
                            Text = "przed zachodem słońca",
                            VerticalAlignment = VerticalAlignment.Center
                        }
                    }
                }
            });
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        trybGodzinaCombo[5],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[5],
                        new TextBlock()
                        {
                            Text = "po zachodzie słońca",
                            VerticalAlignment = VerticalAlignment.Center
                        }
                    }
                }
            });
            trybCombo.Items.Add(new ComboBoxItem
            {
                Content = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Children =
                    {
                        new TextBlock()
                        {
                            Text = "O zachodzie słońca, ale nie po",
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(3, 0, 3, 0)
                        },
                        trybGodzinaCombo[6],
                        new TextBlock()
                        {
                            Text = ":",
                            VerticalAlignment = VerticalAlignment.Center
                        },
                        trybMinutaCombo[6]
                    }
                }
            });
        }

        private void LabelInit(Label l, int width)
        {
            l.Width = width;
            // Height 36 here, rather than the 28 in DzienUzytkownika, matches the 36-high combos
            // that ComboInit makes in this class.
            l.Height = 36;
            l.HorizontalAlignment = HorizontalAlignment.Left;
            l.VerticalAlignment = VerticalAlignment.Top;
            l.HorizontalContentAlignment = HorizontalAlignment.Center;
            l.VerticalContentAlignment = VerticalAlignment.Center;
            // Alpha 255-112 = 143, so the BRAK text is a semi-transparent gray.
            l.Foreground = new SolidColorBrush(Color.FromArgb(255 - 112, 180, 180, 180));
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
            combo.Height = 36;
            combo.HorizontalAlignment = HorizontalAlignment.Left;
            combo.VerticalAlignment = VerticalAlignment.Top;
            combo.Style = comboStyle;
            combo.ItemContainerStyle = comboItemStyle;
            combo.HorizontalContentAlignment = HorizontalAlignment.Center;
            combo.MaxHeight = 100;
            combo.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }
        #endregion

        #region Funkcje rysujące
        /// <summary>
        /// The action combo sits at +253, just past the 250-wide mode combo, and the checkbox at
        /// +326; the BRAK label shares the mode combo's position. The hour and minute combos are
        /// not added separately because they already live inside the mode combo's items.
        /// </summary>
        public void PokazNaGridzie(int leftMargin, int topMargin, Grid grid)
        {
            trybCombo.Margin = new Thickness(leftMargin, topMargin, 0, 0);
            brakLabel.Margin = new Thickness(leftMargin, topMargin, 0, 0);
            akcjaCombo.Margin = new Thickness(leftMargin + 253, topMargin, 0, 0);
            onOffCheckBox.Margin = new Thickness(leftMargin + 326, topMargin, 0, 0);

            Grid.SetRow(trybCombo, 0);
            Grid.SetColumn(trybCombo, 0);

            grid.Children.Add(trybCombo);
            grid.Children.Add(brakLabel);
            grid.Children.Add(akcjaCombo);
            grid.Children.Add(onOffCheckBox);

            OnOffUpdate(wlaczone);
        }

        /// <summary>
        /// Removes the same four controls that PokazNaGridzie added, so the row can be shown again
        /// in another grid; the embedded hour and minute combos leave along with trybCombo.
        /// </summary>
        public void UsunZGridu(Grid grid)
        {
            grid.Children.Remove(trybCombo);
            grid.Children.Remove(brakLabel);
            grid.Children.Remove(akcjaCombo);
            grid.Children.Remove(onOffCheckBox);
        }
        #endregion

        #region Delegaty/Eventy
        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void ClickDelegate();
        /// <summary>
        /// Each delegate is invoked without a null check, so any replacement must keep it assigned.
        /// </summary>
        public ClickDelegate TrybSelectionChangeDelegate;
        public ClickDelegate AkcjaSelectionChangeDelegate;
        public ClickDelegate ZdarzenieDniaPlanuOnOffClickDelegate;
        public ClickDelegate MinComboTrybChangeDelegate;
        public ClickDelegate GodzComboTrybChangeDelegate;

        /// <summary>
        /// Static, so shared by every event row: SenderId holds the Numer of the last row that ran
        /// SetSenderId, and SenderObject holds the last combo that raised a mode change.
        /// </summary>
        public static int SenderId;
        public static object SenderObject;
        #endregion
    }
}
