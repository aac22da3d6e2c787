/*
 * Lets the user pick a device from the found-devices grid and moves its configuration between the
 * packed byte arrays of each Urzadzenie record and the editing model brama, which the Show*
 * methods draw on screen. Picking a virtual entry loads its stored settings and locks the
 * communication and remotes tabs. Picking a physical controller first checks the typed PIN, then
 * the PIN 1234, then reads the settings from the controller and unpacks them. Leaving a virtual
 * entry packs the editor back into that entry's record, and the send buttons pack the editor
 * before asking for confirmation. Remote registration runs a fixed series of HID radio steps, and
 * encryption-off is sent again in a finally block.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using System.Threading;
using System.Windows.Threading;
using System.Media;
using ObslugaUrzadzenia;
using KonfiguratorKalendarza.Models;
using UrzadzenieHID;
using ObslugaPuszki;
using WspolneKlasy;
using WpfStyle;
using Microsoft.Win32;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Security.Cryptography;

namespace KonfiguratorKalendarza
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
        /// <summary>
        /// Keeps the shared Urzadzenie.SelectedIndex in step with the grid.
        /// urzadzeniaDataGridSelectedIndex_Previous holds the last selection that was fully
        /// accepted, and it is what gets written back when a virtual entry is left.
        /// </summary>
        private void UrzadzeniaDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (szukanieWToku) return;

			// Each failure path sets the previous index to -1 before setting the grid to -1. The
			// event that this fires again therefore stops here, and the same row can be retried
			// later.
			if (urzadzeniaDataGridSelectedIndex_Previous == UrzadzeniaDataGrid.SelectedIndex) return;

            Urzadzenie.SelectedIndex = UrzadzeniaDataGrid.SelectedIndex;
			UrzadzeniaGridCellInfo = UrzadzeniaDataGrid.CurrentCell;

			// The bounds check guards the write-back against a list that has shrunk since the
			// previous selection.
			if(urzadzeniaDataGridSelectedIndex_Previous >= 0 && urzadzeniaDataGridSelectedIndex_Previous < znalezioneUrzadzenia.Count)
				if(znalezioneUrzadzenia[urzadzeniaDataGridSelectedIndex_Previous].I_am_virtual)
					ZapiszUstawieniaUrzadzenia(urzadzeniaDataGridSelectedIndex_Previous);

			if(Urzadzenie.SelectedIndex >= 0 && znalezioneUrzadzenia.Count > 0)
			{
				if(znalezioneUrzadzenia[Urzadzenie.SelectedIndex].I_am_virtual)
				{
					WczytajUstawieniaUrzadzenia(UrzadzeniaDataGrid.SelectedIndex);				
					ZablokujZakladki();
				}	
				else
				{
					// The PIN text is split into four decimal digits, one per byte. For example,
					// 4721 gives 4, 7, 2, 1.
					int pinInt = 0;
					if(int.TryParse(mojKodPin_textBox.Text, out pinInt))
					{
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[0] = (byte) (pinInt / 1000);
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[1] = (byte) (pinInt % 1000 / 100);
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[2] = (byte) (pinInt % 100 / 10);
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[3] = (byte) (pinInt % 10 / 1);
					}
					else
					{
						IsEnabled = true;

						myMessageBox_Show("Niepoprawny format PINu.", "Błąd");
						return;
					}

					// Any result other than Poprawny or Niepoprawny is treated as the controller
					// not answering.
					RezultatSprawdzeniaPINu rezultatSprawdzeniaPINu = 
						SprawdzPIN(znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin);

					if(rezultatSprawdzeniaPINu == RezultatSprawdzeniaPINu.Poprawny)
					{
						// This blocks the UI thread for half a second between the PIN check and
						// the settings read.
						Thread.Sleep(500);

                        if (OdczytajNastawyUrzadzenia())
                        {
                            OdblokujZakladki();
                            WczytajUstawieniaUrzadzenia(Urzadzenie.SelectedIndex);
                        }
                        else
                        {
							// On a failed read the selection is cleared and the settings area is
							// covered, so no stale settings stay editable.
							urzadzeniaDataGridSelectedIndex_Previous = -1;
							UrzadzeniaDataGrid.SelectedIndex = -1;
							MainCanvas.IsEnabled = false;
							ZakrycieUstawienBorder.Visibility = Visibility.Visible;
							IsEnabled = true;
							myMessageBox_Show("Wystąpił błąd podczas odczytu nastaw wybranego kontrolera.", "Błąd");
							return;
                        }
					}
					else if(rezultatSprawdzeniaPINu == RezultatSprawdzeniaPINu.Niepoprawny)
					{
						// The typed PIN was rejected, so 1,2,3,4 is written into the device's pin
						// array and tried. If it works, that PIN stays in the record.
						Thread.Sleep(500);
						// sprawdz pin domyslny
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[0] = 1;
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[1] = 2;
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[2] = 3;
						znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin[3] = 4;

						rezultatSprawdzeniaPINu = 
						SprawdzPIN(znalezioneUrzadzenia[Urzadzenie.SelectedIndex].pin);

						if(rezultatSprawdzeniaPINu == RezultatSprawdzeniaPINu.Poprawny)
						{
							Thread.Sleep(500);

							// odczyt nastaw urzadzenia
							if(OdczytajNastawyUrzadzenia())
							{
								OdblokujZakladki();
								WczytajUstawieniaUrzadzenia(Urzadzenie.SelectedIndex);
							}
							else
							{
								urzadzeniaDataGridSelectedIndex_Previous = -1;
								UrzadzeniaDataGrid.SelectedIndex = -1;
								MainCanvas.IsEnabled = false;
								ZakrycieUstawienBorder.Visibility = Visibility.Visible;
								IsEnabled = true;
								myMessageBox_Show("Wystąpił błąd podczas odczytu nastaw wybranego kontrolera.", "Błąd");
								return;
							}
						}
						else if(rezultatSprawdzeniaPINu == RezultatSprawdzeniaPINu.Niepoprawny)
						{
							// Both PINs were rejected. The user is asked for the code, and the
							// previous index and editor state stay as they were.
							SpytajUzytkownikaOkodPIN();
							return;
						}
						else
						{
							// No answer to the second check is handled like no answer to the
							// first, and the save button is also disabled.
							Error_UrzadzenieNieOdpowiedzialo();
							urzadzeniaDataGridSelectedIndex_Previous = -1;
							UrzadzeniaDataGrid.SelectedIndex = -1;
							MainCanvas.IsEnabled = false;
							ZakrycieUstawienBorder.Visibility = Visibility.Visible;
							zapiszButton.IsEnabled = false;
							return;
						}
					}
					else 
					{
						// The controller did not answer the typed-PIN check. Selection is cleared
						// and the settings are covered, so the same row can be clicked again.
						Error_UrzadzenieNieOdpowiedzialo();
						urzadzeniaDataGridSelectedIndex_Previous = -1;
						UrzadzeniaDataGrid.SelectedIndex = -1;
						MainCanvas.IsEnabled = false;
						ZakrycieUstawienBorder.Visibility = Visibility.Visible;
						return;			
					}
				}

				// This is reached only after a virtual load or a successful read, so only accepted
				// selections become the write-back target.
				urzadzeniaDataGridSelectedIndex_Previous = Urzadzenie.SelectedIndex;

				MainCanvas.IsEnabled = true;
				ZakrycieUstawienBorder.Visibility = Visibility.Hidden;
				Ustawienia_TabItem.IsSelected = true;
				UrzadzeniaDataGridEnable();

				wybraneUrzadzenieInfoLabel.Content = 
					znalezioneUrzadzenia[Urzadzenie.SelectedIndex].ID + "      " +
					znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Nazwa;
				NazwaTextBox_Inside.Text = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa;

				// The Show* methods draw the panels from brama, so they must run after
				// WczytajUstawieniaUrzadzenia has filled it.
				ShowDzienUzytkownikaConfiguration();
				ShowPlanDniaConfiguration();
				ShowDniUstawowoWolneConfiguration();
				ShowKonfiguracjaOdbiornikaConfiguration();
				ShowPlanDniaAstroConfiguration();

				// The loop counts match the 14 statutory holidays and the 6 astro events per day
				// used in the packing code below.
				for(int i = 0; i < 14; i++)
					dzienUstawowoWolny[i].Refresh();

                for (int i = 0; i < 6; i++)
                    TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);
			}

			// With no devices found, the grid is disabled rather than left selectable.
			if(znalezioneUrzadzenia.Count == 0)
				UrzadzeniaDataGridDisable();
        }

        void UrzadzeniaDataGridRefresh()
        {
            UrzadzeniaDataGrid.Items.Refresh();
        }
        void UrzadzeniaDataGridEnable()
        {
            UrzadzeniaDataGrid.IsEnabled = true;
        }
        void UrzadzeniaDataGridDisable()
        {
            UrzadzeniaDataGrid.IsEnabled = false;
        }
        void OdznaczWybraneUrzadzenie()
        {
			// The previous index is cleared first, so the SelectionChanged raised by the next line
			// returns at the same-index check.
			urzadzeniaDataGridSelectedIndex_Previous = -1;
            UrzadzeniaDataGrid.SelectedIndex = -1;
            Urzadzenie.SelectedIndex = -1;

            zapiszButton.IsEnabled = false;
			MainCanvas.IsEnabled = false;
            ZakrycieUstawienBorder.Visibility = Visibility.Visible;
            wybraneUrzadzenieInfoLabel.Content = "Wybrane urządzenie";
        }
        /// <summary>
        /// Used for virtual entries; only a successful read from a physical controller unlocks
        /// these tabs again.
        /// </summary>
        void ZablokujZakladki()
        {
			KomunikacjaTab.IsEnabled = false;
			PilotyTab.IsEnabled = false;
        }
		void OdblokujZakladki()
        {					
			KomunikacjaTab.IsEnabled = true;
			PilotyTab.IsEnabled = true;
        }
		/// <summary>
		/// Builds a three-line summary: the new name padded to 21 characters including its comma,
		/// then the mode as the enum name of the combo index, then the four relay states padded to
		/// 8, then counts of enabled user days and statutory days padded to two places (3 becomes "
		/// 3"). It indexes znalezioneUrzadzenia with the shared index, so callers must have a valid
		/// selection.
		/// </summary>
		public string GetNewShortDescription()
		{
			string endLine = Environment.NewLine;

			int ileWlaczonychDniUstawowychWolnych = 0;
			for(int i = 0; i < 14; i++)
			{
				if(brama.DzienUstawowoWolny[i])
					ileWlaczonychDniUstawowychWolnych++;
			}

			int ileWlaczonychDniWolnychUzytkwonika = 0;
			for(int i = 0; i < 14; i++)
			{
				if(brama.DzienUzytkownika[i].Wlaczone)
					ileWlaczonychDniWolnychUzytkwonika++;
			}

			return 
				"Nazwa: " + (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].NazwaNowa + ",").PadRight(21, ' ') + 
				"\t\tTryb pracy: " + ((TrybKalendarza) kalendarzModeCombo.SelectedIndex).ToString() + endLine +
				"PK1: " + (brama.Przekaznik_1 + ",").PadRight(8, ' ') + " PK2: " +
				(brama.Przekaznik_2 + ",").PadRight(8, ' ') + " PK3: " +
				(brama.Przekaznik_3 + ",").PadRight(8, ' ') + " PK4: " +
				(brama.Przekaznik_4 + ",").PadRight(8, ' ') + endLine +
				"Liczba dni wolnych użytkownika: " + ileWlaczonychDniWolnychUzytkwonika.ToString().PadLeft(2, ' ') + 
				",    Liczba dni ustawowo wolnych: " + ileWlaczonychDniUstawowychWolnych.ToString().PadLeft(2, ' ') +
				string.Empty;
		}

        /// <summary>
        /// Refreshes the to-be-sent summary on every tab change. The guards keep
        /// GetNewShortDescription from indexing with -1 or into an empty list.
        /// </summary>
        private void WybraneUrzadzenie_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			if(Urzadzenie.SelectedIndex < 0)
				return;

            if (znalezioneUrzadzenia.Count == 0)
                return;
			DoWyslaniaUstawienia_TextBox.Text = GetNewShortDescription();
        }

        /// <summary>
        /// Unpacks one record into brama. Only a negative index is rejected; the caller must keep
        /// it below the list count.
        /// </summary>
        void WczytajUstawieniaUrzadzenia(int index)
        {
			if(index < 0)
				return;
			Urzadzenie urzadzenie = znalezioneUrzadzenia[index];
			PrzepiszPINzUrzadzeniaDoTextBoxow(urzadzenie);

            // The mode combo index equals the TrybKalendarza value. Bytes 0–3 of
            // KonfiguracjaOdbiornika are the relay states and bytes 4–5 are T1 and T2.
            kalendarzModeCombo.SelectedIndex = (int) urzadzenie.Tryb;

			// odbiornik
			brama.Przekaznik_1 = Brama.GetStanPrzekaznikaFromInteger(urzadzenie.KonfiguracjaOdbiornika[0]);
			brama.Przekaznik_2 = Brama.GetStanPrzekaznikaFromInteger(urzadzenie.KonfiguracjaOdbiornika[1]);
			brama.Przekaznik_3 = Brama.GetStanPrzekaznikaFromInteger(urzadzenie.KonfiguracjaOdbiornika[2]);
			brama.Przekaznik_4 = Brama.GetStanPrzekaznikaFromInteger(urzadzenie.KonfiguracjaOdbiornika[3]);
			brama.T1 = urzadzenie.KonfiguracjaOdbiornika[4];
			brama.T2 = urzadzenie.KonfiguracjaOdbiornika[5];

			// dni ustawowo wolne 
			for(int i = 0; i < 14; i++)
			{
				// The 14 flags are bits across two bytes: flag i is bit i%8 of byte i/8. For
				// example, i=10 reads byte 1, bit 2.
				brama.DzienUstawowoWolny[i] = Convert.ToBoolean((urzadzenie.DniWolneUstawowo[i / 8] >> (i % 8)) & 1);
			}

			// dzien uzytkownika
			for(int i = 0; i < 14; i++)
			{
				// Bytes 0–13 hold the days. Bytes 14–20 hold the months, two per byte: an even i
				// uses the high nibble and an odd i the low one. For example, i=5 reads the low
				// nibble of byte 16.
				brama.DzienUzytkownika[i].Dzien = urzadzenie.DniWolneUzytkownika[i];

				if(i % 2 == 0)
					brama.DzienUzytkownika[i].Miesiac = (urzadzenie.DniWolneUzytkownika[i / 2 + 14] >> 4) & 0xf;
				else
					brama.DzienUzytkownika[i].Miesiac = (urzadzenie.DniWolneUzytkownika[i / 2 + 14] >> 0) & 0xf;

                // An entry counts as enabled only when both day and month are nonzero. A disabled
                // entry is shown as 01.01 so the editor has a valid date.
                brama.DzienUzytkownika[i].Wlaczone = brama.DzienUzytkownika[i].Dzien != 0 && brama.DzienUzytkownika[i].Miesiac != 0 ? true : false;

				if(brama.DzienUzytkownika[i].Wlaczone == false)
				{
					brama.DzienUzytkownika[i].Dzien = 01;
					brama.DzienUzytkownika[i].Miesiac = 01;
				}
			}

			// plan godzinowy
			for(int i = 0; i < 8; i++)
			{
				for(int j = 0; j < 12; j++)
				{
					// PlanGodzinowy holds 8 days × 12 events × 2 bytes, with event (i,j) at
					// 24i+2j; for example, i=1, j=3 uses bytes 30 and 31. The first byte has the
					// hour in bits 7–2 and the action in bits 1–0, and the second byte is the
					// minute.
					brama.Plan.dzien[i].zdarzenie[j].Godzina = (urzadzenie.PlanGodzinowy[24 * i + 2 * j] >> 2) & 0x3f;
					brama.Plan.dzien[i].zdarzenie[j].Minuta  = urzadzenie.PlanGodzinowy[24 * i + 2 * j + 1];
					brama.Plan.dzien[i].zdarzenie[j].Akcja   = (urzadzenie.PlanGodzinowy[24 * i + 2 * j] >> 0) & 0x03;

					brama.Plan.dzien[i].zdarzenie[j].Active = brama.Plan.dzien[i].zdarzenie[j].Godzina == 24 ? false : true;

					if(brama.Plan.dzien[i].zdarzenie[j].Active == false)
					{
						brama.Plan.dzien[i].zdarzenie[j].Godzina = 00;
						brama.Plan.dzien[i].zdarzenie[j].Minuta = 00;
						brama.Plan.dzien[i].zdarzenie[j].Akcja = 0;
					}
				}
			}

			// plan astro
			for(int i = 0; i < 8; i++)
			{
				for(int j = 0; j < 6; j++)
				{
					// PlanAstro holds 8 days × 6 events × 2 bytes at 12i+2j. Byte 0 has the mode
					// in bits 7–5 and the hour in bits 4–0; byte 1 has the action in bits 7–6 and
					// the minute in bits 5–0. The time is written only into the Tryb slot of the
					// mode that was read, and the other slots keep their values.
					brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced = (urzadzenie.PlanAstro[12 * i + 2 * j] >> 5) & 0x07;
					brama.PlanAstro.dzien[i].zdarzenie[j].Akcja       = (urzadzenie.PlanAstro[12 * i + 2 * j + 1] >> 6) & 0x03;

					brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Godzina  = (urzadzenie.PlanAstro[12 * i + 2 * j] >> 0) & 0x1F;
					brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Minuta   = (urzadzenie.PlanAstro[12 * i + 2 * j + 1] >> 0) & 0x3F;



					// An hour of 24 marks an unused event, the same marker the hourly plan uses.
					brama.PlanAstro.dzien[i].zdarzenie[j].Active = brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Godzina == 24 ? false : true;

					if(brama.PlanAstro.dzien[i].zdarzenie[j].Active == false)
					{
						brama.PlanAstro.dzien[i].zdarzenie[j].Akcja = 0;
						// The time of the mode that was read is cleared before TrybSeleced goes back
						// to 0, so no mode keeps the inactive hour 24.
						brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Godzina = 0;  					
						brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Minuta = 0; 
						brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced = 0;
					}
				}
			}
        }
        /// <summary>
        /// The inverse of WczytajUstawieniaUrzadzenia, packing brama back into the record's arrays.
        /// An out-of-range index does nothing.
        /// </summary>
        void ZapiszUstawieniaUrzadzenia(int index)
        {
			if(index < 0 || znalezioneUrzadzenia.Count() <= index)
				return;
			Urzadzenie urzadzenie = znalezioneUrzadzenia[index];

			// Tryb comes from the combo, so callers that need a fixed mode must set it after this
			// call.
			urzadzenie.Tryb = (TrybKalendarza) kalendarzModeCombo.SelectedIndex;

			// odbiornik
			urzadzenie.KonfiguracjaOdbiornika[0] = (byte) brama.Przekaznik_1;
			urzadzenie.KonfiguracjaOdbiornika[1] = (byte) brama.Przekaznik_2;
			urzadzenie.KonfiguracjaOdbiornika[2] = (byte) brama.Przekaznik_3;
			urzadzenie.KonfiguracjaOdbiornika[3] = (byte) brama.Przekaznik_4;
			urzadzenie.KonfiguracjaOdbiornika[4] = (byte) brama.T1;
			urzadzenie.KonfiguracjaOdbiornika[5] = (byte) brama.T2;

			// dni ustawowo wolne
			urzadzenie.DniWolneUstawowo[0] = 0;
			urzadzenie.DniWolneUstawowo[1] = 0;
			// Both bytes were zeroed just before this loop, so the flags are only ORed in and the
			// two unused top bits of byte 1 stay 0.
			for(int i = 0; i < 14; i++)
			{
				urzadzenie.DniWolneUstawowo[i / 8] |= (byte)  (brama.DzienUstawowoWolny[i] ? (1 << (i % 8)) : 0);
			}

			// dzien uzytkownika
			for(int i = 0; i < 14; i++)
			{
				// An enabled entry stores its day and its month nibble, and the mask keeps the
				// neighbour's nibble. For example, month 11 at i=3 sets the low nibble of byte 15
				// to 0xB.
				if(brama.DzienUzytkownika[i].Wlaczone)
				{
					urzadzenie.DniWolneUzytkownika[i] = (byte) brama.DzienUzytkownika[i].Dzien;

					if(i % 2 == 0)
					{
						urzadzenie.DniWolneUzytkownika[i / 2 + 14] &= 0x0F;
						urzadzenie.DniWolneUzytkownika[i / 2 + 14] |= (byte) ((brama.DzienUzytkownika[i].Miesiac << 4) & 0xF0);
					}
					else
					{
						urzadzenie.DniWolneUzytkownika[i / 2 + 14] &= 0xF0;
						urzadzenie.DniWolneUzytkownika[i / 2 + 14] |= (byte) (brama.DzienUzytkownika[i].Miesiac & 0x0F);
					}
				}
				else
				{
					// A disabled entry stores day 0 and a zero month nibble, which the loader
					// reads back as disabled.
					urzadzenie.DniWolneUzytkownika[i] = 0;
					if(i % 2 == 0)
						urzadzenie.DniWolneUzytkownika[i / 2 + 14] &= 0x0F;
					else
						urzadzenie.DniWolneUzytkownika[i / 2 + 14] &= 0xF0;
				}
			}

			
			
			// plan godzinowy
			for(int i = 0; i < 8; i++)
			{
				for(int j = 0; j < 12; j++)
				{
					if(brama.Plan.dzien[i].zdarzenie[j].Active)
					{
						urzadzenie.PlanGodzinowy[24 * i + 2 * j] = 0;
						// The hour is shifted past the two action bits. For example, 13:45 with
						// action 2 packs to (13<<2)|2 = 0x36, then 45.
						urzadzenie.PlanGodzinowy[24 * i + 2 * j] |= (byte) ((brama.Plan.dzien[i].zdarzenie[j].Godzina << 2) & 0xfc);
						urzadzenie.PlanGodzinowy[24 * i + 2 * j] |= (byte) ((brama.Plan.dzien[i].zdarzenie[j].Akcja  << 0) & 0x03);

						urzadzenie.PlanGodzinowy[24 * i + 2 * j + 1] = (byte) brama.Plan.dzien[i].zdarzenie[j].Minuta;
					}
					else
					{
						urzadzenie.PlanGodzinowy[24 * i + 2 * j] = 0;
						// 24<<2 is 0x60, the unused-event marker. Action and minute are still
						// packed, and after a load they are 0 for inactive events.
						urzadzenie.PlanGodzinowy[24 * i + 2 * j] |= (24 << 2) & 0xfc;
						urzadzenie.PlanGodzinowy[24 * i + 2 * j] |= (byte) ((brama.Plan.dzien[i].zdarzenie[j].Akcja  << 0) & 0x03);

						urzadzenie.PlanGodzinowy[24 * i + 2 * j + 1] = (byte) brama.Plan.dzien[i].zdarzenie[j].Minuta;
					}
				}
			}
			

            // plan Astro
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (brama.PlanAstro.dzien[i].zdarzenie[j].Active)
                    {
                        urzadzenie.PlanAstro[12 * i + 2 * j] = 0;
                        // The mode goes into the top three bits and the hour of that mode into the
                        // low five. For example, mode 2 at hour 6 gives 0x40|6 = 0x46.
                        urzadzenie.PlanAstro[12 * i + 2 * j] |= (byte)((brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced << 5) & 0xe0);
                        urzadzenie.PlanAstro[12 * i + 2 * j] |= (byte)((brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Godzina << 0) & 0x1F);
                        urzadzenie.PlanAstro[12 * i + 2 * j + 1] = 0;
                        urzadzenie.PlanAstro[12 * i + 2 * j + 1] |= (byte)(brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Minuta);
                        urzadzenie.PlanAstro[12 * i + 2 * j + 1] |= (byte)((brama.PlanAstro.dzien[i].zdarzenie[j].Akcja << 6) & 0xC0);
                    }
                    else
                    {
                        urzadzenie.PlanAstro[12 * i + 2 * j] = 0;
                        urzadzenie.PlanAstro[12 * i + 2 * j] |= (byte)((brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced << 5) & 0xe0);
                        // 0x18 is 24 in the 5-bit hour field, which the loader reads as inactive.
                        urzadzenie.PlanAstro[12 * i + 2 * j] |= 0x18;
                        urzadzenie.PlanAstro[12 * i + 2 * j + 1] = 0;
                        urzadzenie.PlanAstro[12 * i + 2 * j + 1] |= (byte)(brama.PlanAstro.dzien[i].zdarzenie[j].Tryb[brama.PlanAstro.dzien[i].zdarzenie[j].TrybSeleced].Minuta);
                        urzadzenie.PlanAstro[12 * i + 2 * j + 1] |= (byte)((brama.PlanAstro.dzien[i].zdarzenie[j].Akcja << 6) & 0xC0);
                    }
                }
            }

        }

        /// <summary>
        /// On success the new PIN becomes the current one in the text box and the new-PIN field
        /// resets to "0000".
        /// </summary>
        private void zmienPinButton_Click(object sender, RoutedEventArgs e)
		{
			if(programatorJestPodlaczony == false)
			{
				Error_BrakOdpowiedziPuszki();
				return;			
			}

			if(ZmienPinUrzadzenia() == true)
			{
				pin_textBox.Text = nowyPin_textBox.Text;
				nowyPin_textBox.Text = "0000";
			}
		}

		/// <summary>
		/// Checks for the programmer before PobudzUrzadzenie, the same guard the other controller
		/// buttons use.
		/// </summary>
		private void identyfikujButton_Click(object sender, EventArgs e)
		{
			if(programatorJestPodlaczony == false)
			{
				Error_BrakOdpowiedziPuszki();
				return;
			}

			PobudzUrzadzenie();
		}

		private void wczytajKonfiguracjeKontroleraButton_Click(object sender, RoutedEventArgs e)
		{
			if(programatorJestPodlaczony == false)
			{
				Error_BrakOdpowiedziPuszki();
				return;			
			}

			// A failed read has shown its error already; the editor keeps what it shows.
			if(!OdczytajNastawyUrzadzenia())
				return;
			// A successful read refills brama from the record, then runs the same redraw sequence
			// as the selection handler.
			WczytajUstawieniaUrzadzenia(Urzadzenie.SelectedIndex);
			
			ShowDzienUzytkownikaConfiguration();
			ShowPlanDniaConfiguration();
			ShowDniUstawowoWolneConfiguration();
			ShowKonfiguracjaOdbiornikaConfiguration();
			ShowPlanDniaAstroConfiguration();

			for(int i = 0; i < 14; i++)
				dzienUstawowoWolny[i].Refresh();

            for (int i = 0; i < 6; i++)
                TrybComboContentPresenterUpdate(planDniaAstro.ZdarzeniePlanuDnia[i].trybCombo);
		}
		
		/// <summary>
		/// The file name defaults to the device's Nazwa with a pdf extension. The PDF is written
		/// only if the dialog is confirmed, and a valid selected index is assumed.
		/// </summary>
		private void DrukujKonfiguracjeButton_Click(object sender, RoutedEventArgs e)
		{
            SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.FileName = znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Nazwa;
			saveFileDialog.DefaultExt = "pdf"; 
            if (saveFileDialog.ShowDialog() == true)
            {
				DrukujKonfiguracjeDoPlikuPDF(saveFileDialog.FileName);
            }
		}

		/// <summary>
		/// The flag marks the dialog's answer as a confirmation of sending; this method only asks
		/// and sends nothing itself.
		/// </summary>
		void WyslijPlanDoKontroleraDialogBoxShow()
		{
			CzekajNaPotwierdzenieWyslaniaKonfiguracji = true;
			myDialogBox_Show("Wysłanie nowej konfiguracji spowoduje nadpisanie obecnej konfiguracji bez możliwości jej przywrócenia! Czy chcesz kontynuować?", "Ostrzeżenie");
		}

        /// <summary>
        /// The settings are packed into the record before the confirmation, so the record already
        /// holds them even if the user declines.
        /// </summary>
        private void WyslijPlanGodzButton_Click(object sender, RoutedEventArgs e)
		{
			if(programatorJestPodlaczony == false)
			{
				Error_BrakOdpowiedziPuszki();
				return;				
			}

			// ZapiszUstawieniaUrzadzenia takes Tryb from the mode combo, so the mode of this button
			// is set on the record after it.
			ZapiszUstawieniaUrzadzenia(Urzadzenie.SelectedIndex);
			znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Tryb = TrybKalendarza.Godzinowy;

			WyslijPlanDoKontroleraDialogBoxShow();
		}

        /// <summary>
        /// Same sequence as the hourly button, with the record's mode set to Astro.
        /// </summary>
        private void WyslijPlanAstroButton_Click(object sender, RoutedEventArgs e)
        {
			if(programatorJestPodlaczony == false)
			{
				Error_BrakOdpowiedziPuszki();
				return;	
			}

			ZapiszUstawieniaUrzadzenia(Urzadzenie.SelectedIndex);
			znalezioneUrzadzenia[Urzadzenie.SelectedIndex].Tryb = TrybKalendarza.Astro;

			WyslijPlanDoKontroleraDialogBoxShow();
        }

        /// <summary>
        /// Registers a remote with the selected controller over a new HID connection. Any failing
        /// step reports its error and returns.
        /// </summary>
        private void AddRemoteBotton_Click(object sender, RoutedEventArgs e)
		{
			if(Urzadzenie.SelectedIndex < 0 || znalezioneUrzadzenia.Count == 0)
			{
				MessageBox.Show("Brak wybranego urzadzenia!");
				return;
			}

			HumanInterfaceDevice HIDdevice = new HumanInterfaceDevice(VendorID, ProductID);

			if (HIDdevice.Connect() == false)
			{
				Error_UrzadzenieNieOdpowiedzialo();
				return;
			}

			// Step order: default radio on the box, encryption off, packet-send radio registers,
			// wake-up timeout, wake sequence, service radio config, read timeout, encryption on
			// with a random key, then the write-remote command. The finally block sends
			// encryption-off whatever happened and ignores its result.
			try
			{

                if (UstawieniaPuszki.ZmienRadio(HIDdevice, RejestryPuszki.Radio.def) != RezultatFunkcji.Sukces)
				{
					Error_BladKonfiguracjiPuszki();
					return;
				}

				// wyslanie polecenia wylaczenia szyfrowania
				if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(HIDdevice) != RezultatFunkcji.Sukces)
                {
					Error_UrzadzenieNieOdpowiedzialo_DostepNaHaslo();
					return;         
                }

                if (FunkcjePuszki.UstawRejestryRadia(HIDdevice, UstawieniaHCS.RejestryRadiaWysylanieJakoPakiet) != RezultatFunkcji.Sukces)
				{
					Error_BladKonfiguracjiPuszki();
					return;
				}

				if (UstawieniaPuszki.ZmienTimeOut(HIDdevice, Urzadzenie.SearchingTimeOutWybudzanie_ms) != RezultatFunkcji.Sukces)
				{
					Error_BladKonfiguracjiPuszki();
					return;
				}

				// wyslanie sekwencji wybudzania
				if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WybudzUrzadzenie(HIDdevice) != RezultatFunkcji.Sukces)
				{
					Error_UrzadzenieNieOdpowiedzialo();
					return;
				}

				if (FunkcjePuszki.UstawRejestryRadia(HIDdevice, Urzadzenie.konfiguracjaRadiaSerwisowa) != RezultatFunkcji.Sukces)
				{
					Error_BladKonfiguracjiPuszki();
					return;
				}

				if (UstawieniaPuszki.ZmienTimeOut(HIDdevice, Urzadzenie.ReadingTimeOut_ms) != RezultatFunkcji.Sukces)
				{
					Error_BladKonfiguracjiPuszki();
					return;
				}

				// wylosuj haslo szyfrujace
				byte[] haselko = new byte[4];
				// A fresh 4-byte key from the cryptographic generator is used only for this
				// registration session.
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
					random.GetBytes(haselko);

				// wyslanie polecenia wlaczenia szyfrowania
				if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WlaczSzyfrowanie(HIDdevice, haselko) != RezultatFunkcji.Sukces)
				{
					Error_BladKonfiguracjiPuszki();
					return;
				}

				// wyslanie polecenia zapisu pilota
				if (znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WgrajPilota(HIDdevice) != RezultatFunkcji.Sukces)
				{
					Error_UrzadzenieNieOdpowiedzialo();
					return;
				}
			}
			finally
			{
				// wyslanie polecenia wylaczenia szyfrowania
				znalezioneUrzadzenia[Urzadzenie.SelectedIndex].WylaczSzyfrowanie(HIDdevice);
			}

			// This and Success() run only when every step succeeded: an early return inside the
			// try leaves the method right after finally.
			myMessageBox_Show("Wciśnij dowolny klawisz pilota, którego chcesz zarejestrować w kontrolerze.", "Rejestracja pilota");

			// Success() is reached only when every step returned Sukces.
			Success();
		}
    }
}
