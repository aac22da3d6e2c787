/*
 * Builds the iTextSharp tables for the calendar PDF report. One table shows per-day event text: a
 * bold header row of up to four weekday names, then 6 or 12 rows filled by AkcjaInformacje. The
 * other lists the fourteen statutory holidays beside fourteen user-defined free days, read from
 * brama. Both tables are cell-by-cell grids with no borders and white backgrounds, using Helvetica
 * with CP1250 encoding so Polish characters render correctly.
 */
using System;
using System.Windows;

using iTextSharp.text;
using iTextSharp.text.pdf;


namespace KonfiguratorKalendarza
{
    /// <summary>
    /// Logika interakcji dla klasy MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Numbering starts at 1, so Poprawny is 1, Niepoprawny is 2 and BladKonfiguracji is 3. Any
        /// code that stores or compares these as integers depends on that offset.
        /// </summary>
        enum RezultatSprawdzeniaPINu
        {
            Poprawny = 1,
            Niepoprawny,
            BladKonfiguracji
        }

        /// <summary>
        /// Returns a four-column table whose columns are the four given days. A dzienPrawy of -1
        /// leaves the last column blank. iText fills a PdfPTable left to right and starts a new row
        /// after every fourth cell, so every block below adds exactly four cells to keep the grid
        /// aligned.
        /// </summary>
        private PdfPTable GenerujTabeleZdarzen(int dzienLewy, int dzienSrodkowy1, int dzienSrodkowy2, int dzienPrawy)
        {
            PdfPTable tabela = new PdfPTable(4);
            tabela.DefaultCell.VerticalAlignment = Element.ALIGN_CENTER;
            tabela.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
            tabela.HorizontalAlignment = Element.ALIGN_CENTER;
            tabela.DefaultCell.Border = 0;

            // CP1250 is the Central European code page. Without it, letters such as ł or ś from
            // DzienTygodnia would not be encoded in the PDF.
            BaseFont baseFontBold = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, BaseFont.EMBEDDED);
            iTextSharp.text.Font font = new iTextSharp.text.Font(baseFontBold, 10, iTextSharp.text.Font.BOLD, BaseColor.Black);

            PdfPCell kom0 = new PdfPCell();
            kom0.Border = 0;
            kom0.BackgroundColor = BaseColor.White;
            kom0.AddElement(new Chunk(DzienTygodnia(dzienLewy), font));
            tabela.AddCell(kom0);

            PdfPCell kom1 = new PdfPCell();
            kom1.Border = 0;
            kom1.BackgroundColor = BaseColor.White;
            kom1.AddElement(new Chunk(DzienTygodnia(dzienSrodkowy1), font));
            tabela.AddCell(kom1);

            PdfPCell kom1_2 = new PdfPCell();
            kom1_2.Border = 0;
            kom1_2.BackgroundColor = BaseColor.White;
            kom1_2.AddElement(new Chunk(DzienTygodnia(dzienSrodkowy2), font));
            tabela.AddCell(kom1_2);

            PdfPCell kom2 = new PdfPCell();
            kom2.Border = 0;
            kom2.BackgroundColor = BaseColor.White;
            // When dzienPrawy is -1, an empty chunk is still added. The header row then keeps four
            // cells and the following rows line up under the right columns.
            if( dzienPrawy != -1 )
                kom2.AddElement(new Chunk(DzienTygodnia(dzienPrawy), font));
            else
                kom2.AddElement(new Chunk( String.Empty ) );
            tabela.AddCell(kom2);

            // The number of event rows per day depends on the mode combo box. At index 0 it is 12,
            // and at any other index it is 6. For example, index 1 yields a header plus 6 rows, or
            // 7 rows in total.
            int row = 6;
            if (kalendarzModeCombo.SelectedIndex == 0)
                row = 12;

            // Iteration i adds slot i of each day from left to right, so row i + 1 shows the i-th
            // entry returned by AkcjaInformacje for every column.
            for (int i = 0; i < row; i++)
            {
                BaseFont baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.EMBEDDED);
                iTextSharp.text.Font font2 = new iTextSharp.text.Font(baseFont, 7, iTextSharp.text.Font.BOLD, BaseColor.Black);

                PdfPCell kom0Row = new PdfPCell();
                PdfPCell kom1Row = new PdfPCell();
                PdfPCell kom1_2Row = new PdfPCell();
                PdfPCell kom2Row = new PdfPCell();

                kom0Row.Border = 0;
                kom0Row.BackgroundColor = BaseColor.White;
                kom1Row.Border = 0;
                kom1Row.BackgroundColor = BaseColor.White;
                kom1_2Row.Border = 0;
                kom1_2Row.BackgroundColor = BaseColor.White;
                kom2Row.Border = 0;
                kom2Row.BackgroundColor = BaseColor.White;
                kom0Row.AddElement(new Chunk(AkcjaInformacje(dzienLewy,i), font2));
                kom1Row.AddElement(new Chunk(AkcjaInformacje(dzienSrodkowy1,i), font2));
                kom1_2Row.AddElement(new Chunk(AkcjaInformacje(dzienSrodkowy2, i), font2));
                // This mirrors the header's -1 check. The fourth cell is always added so the row
                // stays four cells wide, even when the right column is unused.
                if (dzienPrawy != -1)
                    kom2Row.AddElement(new Chunk(AkcjaInformacje(dzienPrawy, i), font2));
                else
                    kom2Row.AddElement(new Chunk("", font2));

                tabela.AddCell(kom0Row);
                tabela.AddCell(kom1Row);
                tabela.AddCell(kom1_2Row);
                tabela.AddCell(kom2Row);
            }

            return tabela;
        }

        /// <summary>
        /// Returns a two-column table of a header row and then 14 rows. Row i pairs statutory
        /// holiday i, if it is enabled in brama.DzienUstawowoWolny, with user free day i from
        /// brama.DzienUzytkownika. Both collections are therefore read at indexes 0 to 13.
        /// </summary>
        private PdfPTable GenerujTabeleDniWolnych()
        {
            PdfPTable tabela = new PdfPTable(2);
            tabela.DefaultCell.VerticalAlignment = Element.ALIGN_CENTER;
            tabela.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
            tabela.HorizontalAlignment = Element.ALIGN_CENTER;
            tabela.DefaultCell.Border = 0;

            BaseFont baseFontBold = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, BaseFont.EMBEDDED);
            iTextSharp.text.Font font = new iTextSharp.text.Font(baseFontBold, 10, iTextSharp.text.Font.BOLD, BaseColor.Black);

            PdfPCell kom0 = new PdfPCell();
            kom0.Border = 0;
            kom0.BackgroundColor = BaseColor.White;
            kom0.AddElement(new Chunk("Dni ustawowo wolne", font));
            tabela.AddCell(kom0);

            PdfPCell kom1 = new PdfPCell();
            kom1.Border = 0;
            kom1.BackgroundColor = BaseColor.White;
            kom1.AddElement(new Chunk("Dni wolne użytkownika", font));
            tabela.AddCell(kom1);

            // The count of 14 matches the switch cases 0–13 and is also used to index
            // DzienUzytkownika. Both must hold at least 14 entries or the indexing throws.
            for (int i = 0; i < 14; i++)
            {
                // " - " stays in the cell when the holiday at this index is switched off.
                string dzUstId = " - ";

                if (brama.DzienUstawowoWolny[i])
                {
                    // Each index stands for one fixed holiday. Feasts that move with Easter
                    // (indexes 2, 3, 6, 7) are printed without a date because their date changes
                    // every year.
                    switch(i)
                    {
                        case 0:
                            {
                                dzUstId = "Nowy Rok 01.01";
                            }
                            break;
                        case 1:
                            {
                                dzUstId = "Trzech Króli 06.01";
                            }
                            break;
                        case 2:
                            {
                                dzUstId = "Wielkanoc (pierwszy dzień świąt)";
                            }
                            break;
                        case 3:
                            {
                                dzUstId = "Wielkanoc (drugi dzień świąt)";
                            }
                            break;
                        case 4:
                            {
                                dzUstId = "Święto Pracy 01.05";
                            }
                            break;
                        case 5:
                            {
                                dzUstId = "Konstytucji 3 Maja";
                            }
                            break;
                        case 6:
                            {
                                dzUstId = "Zielone Świątki";
                            }
                            break;
                        case 7:
                            {
                                dzUstId = "Boże Ciało";
                            }
                            break;
                        case 8:
                            {
                                dzUstId = "Wniebowzięcie NMP 15.08";
                            }
                            break;
                        case 9:
                            {
                                dzUstId = "Wszystkich Świętych 01.11";
                            }
                            break;
                        case 10:
                            {
                                dzUstId = "Dzień Niepodległości 11.11";
                            }
                            break;
                        case 11:
                            {
                                dzUstId = "Wigilia 24.12";
                            }
                            break;
                        case 12:
                            {
                                dzUstId = "Boże Narodzenie (pierwszy dzień świąt) 25.12";
                            }
                            break;
                        case 13:
                            {
                                dzUstId = "Boże Narodzenie (drugi dzień świąt) 26.12";
                            }
                            break;
                    }
                }

                string dzUzytId = " - ";

                // A disabled user day keeps the " - " placeholder, so the right column still gets
                // one cell per row.
                if(brama.DzienUzytkownika[i].Wlaczone)
                {
                    // The names are in calendar order, so the 1-based Miesiac maps to index
                    // Miesiac - 1. A Miesiac outside 1–12 throws IndexOutOfRangeException.
                    string[] miesiace = new string[12] { "Styczeń", "Luty", "Marzec", "Kwiecień", "Maj", "Czerwiec", "Lipiec", "Sierpień", "Wrzesień", "Październik", "Listopad", "Grudzień" };

                    // The day is zero-padded to two digits before the month name. For example,
                    // Dzien 5 and Miesiac 3 give "05 Marzec".
                    dzUzytId = brama.DzienUzytkownika[i].Dzien.ToString().PadLeft(2, '0') + " " + miesiace[brama.DzienUzytkownika[i].Miesiac - 1];
                }

                BaseFont baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.EMBEDDED);
                iTextSharp.text.Font font2 = new iTextSharp.text.Font(baseFont, 7, iTextSharp.text.Font.BOLD, BaseColor.Black);

                PdfPCell kom0Row = new PdfPCell();
                PdfPCell kom1Row = new PdfPCell();

                kom0Row.Border = 0;
                kom0Row.BackgroundColor = BaseColor.White;
                kom1Row.Border = 0;
                kom1Row.BackgroundColor = BaseColor.White;
                kom0Row.AddElement(new Chunk(dzUstId, font2));
                kom1Row.AddElement(new Chunk(dzUzytId, font2));

                // Two cells are added per iteration, which completes one row of the two-column
                // table, so the holiday and the user day at the same index always share a row.
                tabela.AddCell(kom0Row);
                tabela.AddCell(kom1Row);
            }

            return tabela;
        }
    }
}
