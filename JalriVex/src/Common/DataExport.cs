/*
 * Exports the rows of one or two browse grids to a CSV or PDF file that the user picks in a save
 * dialog. DoExport asks for the path and dispatches by format. Both writers take their columns
 * from the first grid (visible, not excluded, in on-screen order) and its filtered rows. The PDF
 * writer lays out A4 pages through local functions that share the current page, graphics, y
 * position and bottom limit, and it repeats a header, footer and table head on each page. The CSV
 * writer quotes text and leaves numeric values bare, and a second grid that is a summary table
 * appends its own data.
 */
using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Database.TablesViews;
using JalriVex.Enums;
using JalriVex.Lang;
using JalriVex.Properties;
using Settings = JalriVex.Cfg.Settings;
using JalriVex.UI.Browse;
using log4net;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static JalriVex.Database.TablesViews.ViewProcesses;

namespace JalriVex.Common
{
    internal static class DataExport
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies Arial font bytes to PDFsharp from the system Fonts folder. Every family request
        /// is answered with an Arial face, so text asked for in any other family is drawn in Arial.
        /// </summary>
        private sealed class ArialFontResolver : IFontResolver
        {
            private const string FamilyName = "Arial";

            private readonly string _fontDir =
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts);

            /// <summary>
            /// Keyed by the full font path, so each font file is read from disk once and later
            /// requests reuse the same byte array, even when several threads ask at once.
            /// </summary>
            private readonly ConcurrentDictionary<string, byte[]> _cache =
                new ConcurrentDictionary<string, byte[]>();

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                if (!string.Equals(familyName, FamilyName, StringComparison.OrdinalIgnoreCase))
                    familyName = FamilyName;
                return new FontResolverInfo(GetFaceName(isBold, isItalic));
            }

            public byte[] GetFont(string faceName)
            {
                // "Arial#r", the regular face, has no case of its own and falls to the default
                // arial.ttf.
                var file = faceName switch
                {
                    "Arial#b" => "arialbd.ttf",
                    "Arial#i" => "ariali.ttf",
                    "Arial#bi" => "arialbi.ttf",
                    _ => "arial.ttf"
                };
                var path = Path.Combine(_fontDir, file);
                return _cache.GetOrAdd(path, File.ReadAllBytes);
            }

            /// <summary>
            /// Builds the face name that GetFont later maps back to a file; for example, bold plus
            /// italic gives "Arial#bi", which maps to arialbi.ttf.
            /// </summary>
            private static string GetFaceName(bool isBold, bool isItalic)
            {
                if (isBold && isItalic) return "Arial#bi";
                if (isBold) return "Arial#b";
                if (isItalic) return "Arial#i";
                return "Arial#r";
            }
        }


        // DoExport
        internal static void DoExport(BrowseTable[] dataTables, ExportFormat exportFormat)
        {
            log.Info("Exporting data in format " + exportFormat);
            using (var saveFileDialog = new SaveFileDialog())
            {
                // For CSV this yields the filter "CSV files (*.CSV)|*.CSV|All files (*.*)|*.*" and
                // the default name "Export.CSV".
                saveFileDialog.Filter = $@"{exportFormat} files (*.{exportFormat})|*.{exportFormat}|All files (*.*)|*.*";
                saveFileDialog.FileName = $@"Export.{exportFormat}";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // With an empty array neither writer is called, so no file is written.
                    if (dataTables.Length > 0)
                    {
                        switch (exportFormat)
                        {
                            case ExportFormat.CSV:
                                WriteCSV(dataTables, saveFileDialog.FileName);
                                break;
                            case ExportFormat.PDF:
                                WritePDF(dataTables, saveFileDialog.FileName);
                                break;
                            default:
                                log.Error($"Unsupported export format: {exportFormat}");
                                MessageBox.Show($"Unsupported export format: {exportFormat}", @"Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                        }
                    }
                    MessageBox.Show(@"Data exported successfully.", @"Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Writes the first table's rows, then, if a second table is given, a dashed separator row
        /// and that table's rows on a grey background. A blank grey row closes the table. Rows are
        /// added one by one, and a new page is started whenever the next row would cross the
        /// footer.
        /// </summary>
        internal static void WritePDF(BrowseTable[] dataTables, string filePath)
        {
            if (dataTables == null || dataTables.Length == 0)
            {
                log.Warn("No data tables provided for PDF export.");
                return;
            }
            // The same column list is used for the second table, so its rows are read by these
            // columns' Index values.
            var exportColumns = getExportingColumns(dataTables[0]);
            // Returning here also keeps the column width, which is usableWidth divided by the
            // column count, from being divided by zero.
            if (exportColumns.Count == 0)
            {
                log.Warn("No columns available for PDF export.");
                return;
            }

            // Sizes as on a small PDF page; scale as needed.
            float smallFontSize = 8.0f * 1.2f;             // 7 to 9 is advisable
            // The scaled sizes come to 9.6 pt for the header lines, 6 pt for table text and 7.2 pt
            // for the footer.
            float tableHeaderFontSize = 5.0f * 1.2f;
            float tableFontSize = 5.0f * 1.2f;
            float footerFontSize = 6.0f * 1.2f;
            double margin = 30;                            // smaller for the large frame
            double cellPadding = 3;                        // less white space

            // The logo is taken from the embedded resource as PNG bytes first. Only if that fails
            // or is absent is the PNG file under the Resources folder next to the executable
            // tried. Without either, the header is drawn without a logo.
            byte[] logoBytes = null;
            try
            {
                if (Resources.ALTAVAN_logo != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        Resources.ALTAVAN_logo.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        logoBytes = ms.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Failed to load logo from resources.", ex);
            }
            if (logoBytes == null)
            {
                string logoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "ALTAVAN_logo.png");
                if (File.Exists(logoPath))
                {
                    logoBytes = File.ReadAllBytes(logoPath);
                }
            }

            // These texts are built once and drawn on every page. The count is whatever
            // getRowsCount returns for an empty argument.
            string repoText = LangExtensions.getTranslation("repository") + "  : " + CfgCache.GetParameter(Settings.keyRepositoryFolder);
            string repoCount = LangExtensions.getTranslation("repositoryProcessesCount") + "  : " + new ViewProcesses().getRowsCount("");
            // Uses the short date format of the current culture at export time.
            string footerText = @"JalriVex " + DateTime.Now.ToShortDateString();

            // The resolver is process-wide in PDFsharp, so it is installed only when none is set
            // yet.
            if (GlobalFontSettings.FontResolver is null)
                GlobalFontSettings.FontResolver = new ArialFontResolver();

            using (var document = new PdfDocument())
            {
                document.Info.Title = "JalriVex Export";

                // State shared by the local functions below. page and gfx stay null until
                // StartNewPage runs, y is the next drawing position, and contentBottom is the
                // lowest y a row may reach on the current page.
                PdfPage page = null;
                XGraphics gfx = null;

                int pageNumber = 0;
                double y = 0;
                double usableWidth = 0;
                double contentBottom = 0;
                double columnWidth = 0;

                XFont smallFont = new XFont("Arial", smallFontSize, XFontStyleEx.Regular);
                XFont tableHeaderFont = new XFont("Arial", tableHeaderFontSize, XFontStyleEx.Bold);
                XFont tableFont = new XFont("Arial", tableFontSize, XFontStyleEx.Regular);
                XFont footerFont = new XFont("Arial", footerFontSize, XFontStyleEx.Regular);

                // Removes one character at a time and appends "..." until the result fits. For
                // example, "Processing" may become "Process..." in a narrow cell. If not even one
                // character fits, "..." is returned whatever its width. It measures with the
                // current page's gfx, so it needs a started page.
                string FitTextToWidth(string text, XFont font, double maxWidth)
                {
                    if (string.IsNullOrEmpty(text)) return string.Empty;
                    if (gfx.MeasureString(text, font).Width <= maxWidth) return text;

                    string trimmed = text;
                    while (trimmed.Length > 0)
                    {
                        trimmed = trimmed.Substring(0, trimmed.Length - 1);
                        string candidate = trimmed + "...";
                        if (gfx.MeasureString(candidate, font).Width <= maxWidth) return candidate;
                    }
                    return "...";
                }

                // Draws the repository lines on the left and the logo with a title under it on the
                // right, and returns the height of the taller of the two blocks so the caller can
                // move y below it.
                double DrawHeader(double startY)
                {
                    float logoWidth = 72;
                    float logoHeight = 24;
                    double gap = 6;
 
                    string rightTitle = "JalriVex";

                    XSolidBrush blueBrush = new XSolidBrush(XColors.MediumBlue);

                    // sizes of the two text lines
                    double h1 = gfx.MeasureString("Ag", smallFont).Height;
                    double leftHeight = h1 * 2;                  // two lines

                    // the right block follows the logo
                    float logoDrawWidth = logoWidth;
                    float logoDrawHeight = logoHeight;
                    double rightHeight = gfx.MeasureString(rightTitle, tableHeaderFont).Height;
                    bool hasLogo = logoBytes != null;

                    if (hasLogo)
                    {
                        using (var ms = new MemoryStream(logoBytes))
                        using (var img = XImage.FromStream(ms))
                        {
                            // The aspect ratio is width over height. A fallback of 3 is used when
                            // the image reports a zero size.
                            double ar = (img.PointWidth > 0 && img.PointHeight > 0)
                                        ? img.PointWidth / img.PointHeight
                                        : 3.0; // probably a long strip
                                               // Scaled by width for convenience, little depending on the strip

                            // start with the width and set the height by the aspect ratio, capped at the top
                            float wCandidate = logoWidth;
                            // For example, with ar = 3 the logo stays 72 × 24. With ar = 2 the
                            // height would be 36, so it is capped at 24 and the width becomes 48.
                            float hCandidate = (float)(wCandidate / ar);
                            if (hCandidate > logoHeight)
                            {
                                hCandidate = logoHeight;
                                wCandidate = (float)(hCandidate * ar);
                            }
                            logoDrawWidth = wCandidate;
                            logoDrawHeight = hCandidate;
                        }
                    }

                    // The text block takes what is left beside the logo and the gap. If the logo
                    // is wider than the page content, the text gets 60% of the usable width
                    // instead.
                    double rw = usableWidth - logoDrawWidth - gap;
                    if (rw < 0) rw = usableWidth * 0.6;

                    // Left side: two lines
                    gfx.DrawString(repoText, smallFont, blueBrush,
                                   new XRect(margin, startY, rw, h1), XStringFormats.TopLeft);
                    gfx.DrawString(repoCount, smallFont, blueBrush,
                                   new XRect(margin, startY + h1, rw, h1), XStringFormats.TopLeft);

                    // Right side
                    double rightBlockHeight = 0;
                    if (hasLogo)
                    {
                        using (var ms = new MemoryStream(logoBytes))
                        using (var logo = XImage.FromStream(ms))
                        {
                            // Right-aligns the logo against the right margin.
                            double lx = margin + usableWidth - logoDrawWidth;
                            gfx.DrawImage(logo, lx, startY, logoDrawWidth, logoDrawHeight);
                            rightBlockHeight = logoDrawHeight;

                            // Title under the logo, centred under the image
                            XRect titleRect = new XRect(lx, startY + logoDrawHeight + 2, logoDrawWidth, rightHeight);
                            gfx.DrawString(rightTitle, tableHeaderFont, XBrushes.Black, titleRect, XStringFormats.TopCenter);
                            rightBlockHeight += 2 + rightHeight;
                        }
                    }

                    return Math.Max(leftHeight, rightBlockHeight);
                }


                // Places the date and page number on one line just above the bottom margin. It
                // then sets contentBottom 2 pt above that line, so rows stop before the footer.
                void DrawFooter()
                {
                    double fh = gfx.MeasureString(footerText, footerFont).Height;
                    XRect footerRect = new XRect(margin, page.Height - margin - fh, usableWidth, fh);
                    gfx.DrawString(footerText, footerFont, XBrushes.Black, footerRect, XStringFormats.TopLeft);

                    string pageInfo = $"Page {pageNumber}";
                    gfx.DrawString(pageInfo, footerFont, XBrushes.Black, footerRect, XStringFormats.TopRight);

                    contentBottom = page.Height - margin - fh - 2; // moves the limit
                }

                // The height of "Ag" covers ascenders and descenders; the extra 6 pt leaves room
                // for the cell padding.
                double MeasureRowHeight(XGraphics graphics, XFont font)
                {
                    // the text height, enlarged a little at the top and bottom
                    return graphics.MeasureString("Ag", font).Height + 6;
                }

                // Checks for space before drawing so that a row is never split across pages. Each
                // cell is drawn at the current y, and y advances by one row height afterwards.
                void DrawRow(IReadOnlyList<string> values, XFont font, XBrush textBrush, XBrush background)
                {
                    double rowHeight = MeasureRowHeight(gfx, font);
                    EnsureSpace(rowHeight);

                    for (int col = 0; col < values.Count; col++)
                    {
                        DrawCell(col, values[col] ?? string.Empty, font, textBrush, background);
                    }
                    y += rowHeight;

                    void DrawCell(int columnIndex, string value, XFont baseFont, XBrush brush, XBrush bgBrush)
                    {
                        // All columns have the same width, set per page in StartNewPage.
                        double x = margin + columnIndex * columnWidth;
                        XRect cellRect = new XRect(x, y, columnWidth, rowHeight);

                        // background (if any)
                        if (bgBrush != null)
                            gfx.DrawRectangle(bgBrush, cellRect);

                        // inner padding (vertical and horizontal)
                        XRect contentRect = new XRect(
                            cellRect.X + cellPadding,
                            cellRect.Y + cellPadding / 2.0,
                            cellRect.Width - 2 * cellPadding,
                            cellRect.Height - cellPadding
                        );

                        // if the text does not fit the width of this cell,
                        // shrink the font, down to a valid minimum
                        double maxWidth = contentRect.Width;
                        XFont usedFont = baseFont;

                        // shrink the font inside the cell where needed
                        var measured = gfx.MeasureString(value, usedFont).Width;
                        double newSize = usedFont.Size;

                        // Steps the size down by 0.5 pt and never below 6 pt. For example, a 9 pt
                        // text that is too wide is tried at 8.5, 8, and so on down to 6. Any text
                        // still too wide is then truncated by FitTextToWidth.
                        while (measured > maxWidth && newSize > 6)
                        {
                            newSize = Math.Max(6, newSize - 0.5);
                            var smallerFont = new XFont(usedFont.FontFamily.Name, newSize, usedFont.Style);
                            measured = gfx.MeasureString(value, smallerFont).Width;
                            usedFont = smallerFont;
                        }

                        string cell_text = FitTextToWidth(value, usedFont, maxWidth);
                        gfx.DrawString(cell_text, usedFont, brush, contentRect, XStringFormats.TopLeft);
                    }
                }

                // Repeats the column headers in bold on a light grey background; StartNewPage
                // calls it on every page.
                void DrawTableHeader()
                {
                    DrawRow(
                        exportColumns.Select(col => col.HeaderText).ToList(),
                        tableHeaderFont,
                        XBrushes.Black,
                        new XSolidBrush(XColors.LightGray)
                    );
                }

                // Starts the first page when none exists yet, and otherwise starts a new page only
                // when the row would pass contentBottom.
                void EnsureSpace(double requiredHeight)
                {
                    if (gfx == null || page == null)
                    {
                        StartNewPage();
                        return;
                    }

                    if (y + requiredHeight > contentBottom)
                    {
                        StartNewPage();
                    }
                }

                // DrawFooter must run before DrawTableHeader. The header row's EnsureSpace
                // compares against contentBottom, which on the first page is still 0, so in the
                // other order each check would start yet another page.
                void StartNewPage()
                {
                    pageNumber++;
                    page = document.AddPage();
                    page.Size = PageSize.A4;
                    gfx = XGraphics.FromPdfPage(page);

                    // An A4 page is about 595 pt wide, so with a 30 pt margin the usable width is
                    // 535 pt; with 5 columns each column is 107 pt.
                    usableWidth = page.Width - 2 * margin;
                    columnWidth = usableWidth / exportColumns.Count;

                    y = margin;

                    // ===== HEADER block (at the top of every page) =====
                    // DrawHeader returns the block's height, which is added to y
                    double headerH = DrawHeader(y);
                    y += headerH + 8; // 8 pt between the header and the table head

                    // the footer is drawn first, so that it shows the right page number
                    DrawFooter();
                    DrawTableHeader();
                }

                var deleteBrush = new XSolidBrush(XColors.Gainsboro); // light grey background

                // With only one table, the inactive list is empty and only the active rows are
                // written.
                var active_rows = getExportingRows(dataTables[0]);
                var inactive_rows = dataTables.Length > 1 ? getExportingRows(dataTables[1]) : new List<DataGridViewRow>();

                // Start the first page
                StartNewPage();

                // Primary (active) data, from the first page on
                foreach (var row in active_rows)
                {
                    // Cell texts go through getCellText, so a null value prints as an empty cell.
                    DrawRow(
                        exportColumns.Select(col => getCellText(row, col)).ToList(),
                        tableFont,
                        XBrushes.Black,
                        null
                    );
                }

                // The separator is drawn whenever a second table exists, even if it has no
                // exported rows.
                if (dataTables.Length > 1)
                {
                    // ===== SEPARATOR ===========================================
                    // a row of "-" between the active and the inactive rows
                    DrawRow(
                        exportColumns.Select(col => "-").ToList(),
                        tableFont,
                        XBrushes.Black,
                        deleteBrush
                    );

                    // The second table's rows (the inactive set)
                    foreach (var row in inactive_rows)
                    {
                        // The grey background, the same as the separator's, marks these rows as
                        // the second table's.
                        DrawRow(
                            exportColumns.Select(col => getCellText(row, col)).ToList(),
                            tableFont,
                            XBrushes.Black,
                            deleteBrush
                        );
                    }
                }

                // A blank grey row closes the table
                DrawRow(
                    exportColumns.Select(_ => " ").ToList(),
                    tableHeaderFont,
                    XBrushes.Black,
                    new XSolidBrush(XColors.LightGray)
                );

                // Saving writes every page added so far, including the closing row.
                document.Save(filePath);
            }
        }

        /// <summary>
        /// Writes a header row of quoted column names, then one line per exported row, with fields
        /// joined by Settings.CSVdelimiter.
        /// </summary>
        internal static void WriteCSV(BrowseTable[] dataTables, string filePath)
        {
            // The first table is written, then a summary table given second (as the PDF shows it).
            // Encoding.Default is the system ANSI code page, so characters outside it are not
            // kept. The caller guarantees at least one table.
            using (var writer = new StreamWriter(filePath, false, System.Text.Encoding.Default))
            {
                // Uses the same column and row selection as the PDF export.
                var columnsToExport = getExportingColumns(dataTables[0]);
                var rowsToExport = getExportingRows(dataTables[0]);

                // Add header
                var headers = columnsToExport.Select(col =>
                    "\"" + col.HeaderText + "\"");

                // Header names are always wrapped in quotes, even when they are numeric.
                writer.WriteLine(String.Join(Settings.CSVdelimiter, headers));

                // Add rows
                foreach (DataGridViewRow row in rowsToExport)
                {
                    // Rows from getExportingRows already exclude the new-row placeholder; this
                    // check skips it again.
                    if (!row.IsNewRow)
                    {
                        var cells = columnsToExport.Select(col =>
                        {
                            // A null value becomes an empty, unquoted field.
                            var cellValue = row.Cells[col.Index].Value;
                            if (cellValue == null)
                            {
                                return "";
                            }

                            // Try to use the column's format if available
                            string cellText;
                            // The column's display format and provider are applied so that the
                            // file shows values as the grid formats them. The current culture is
                            // used when no provider is set.
                            string format = col.DefaultCellStyle.Format;
                            IFormatProvider provider = col.DefaultCellStyle.FormatProvider ?? CultureInfo.CurrentCulture;

                            if (!string.IsNullOrEmpty(format) && cellValue is IFormattable formattable)
                            {
                                // Use the column's format and provider
                                cellText = formattable.ToString(format, provider);
                            }
                            else
                            {
                                // Fallback to ToString()
                                cellText = cellValue.ToString();
                            }

                            // Text that parses as a number in the current culture is written bare.
                            // For example, 42 stays 42, while "abc" becomes "abc" in quotes.
                            if (double.TryParse(cellText, out double numberValue))
                            {
                                return cellText;
                            }

                            // For non-numeric values, escape quotes and wrap in quotes
                            cellText = cellText.Replace("\"", "\"\"");
                            return "\"" + cellText + "\"";
                        });

                        writer.WriteLine(String.Join(Settings.CSVdelimiter, cells));
                    }
                }
                (dataTables.Length > 1 ? dataTables[1] as SummaryTable : null)?.WriteData(writer);
            }
        }

        /// <summary>
        /// Keeps visible columns whose Name is not in ExcludedExportColumns. They are ordered as the user
        /// sees them on screen (DisplayIndex), not by Index.
        /// </summary>
        private static List<DataGridViewColumn> getExportingColumns(BrowseTable dataTable)
        {
            return dataTable.Columns.Cast<DataGridViewColumn>()
                       .Where(col => col.Visible && !dataTable.ExcludedExportColumns.Contains(col.Name))
                       .OrderBy(col => col.DisplayIndex)
                       .ToList();
        }

        /// <summary>
        /// Finds which rows of the data table are to be exported and returns them as a list.
        /// </summary>
        /// <param name="dataTable">the data table whose rows are sought</param>
        private static List<DataGridViewRow> getExportingRows(BrowseTable dataTable)
        {
            // A row is exported only when it is not the grid's new-row placeholder and the table's
            // ExportRowFilter accepts it.
            return dataTable.Rows.Cast<DataGridViewRow>()
                             .Where(row => !row.IsNewRow && dataTable.ExportRowFilter(row))
                             .ToList();
        }

        /// <summary>
        /// Applies the same formatting as the CSV writer but without quoting or escaping. The value
        /// is read by the column's Index, so the row must come from a grid with that column layout.
        /// </summary>
        private static string getCellText(DataGridViewRow row, DataGridViewColumn col)
        {
            object cellValue = row.Cells[col.Index].Value;
            if (cellValue == null) return "";

            string format = col.DefaultCellStyle.Format;
            IFormatProvider provider = col.DefaultCellStyle.FormatProvider ?? CultureInfo.CurrentCulture;

            if (!string.IsNullOrEmpty(format) && cellValue is IFormattable formattable)
            {
                return formattable.ToString(format, provider);
            }

            return cellValue.ToString();
        }
    }
}
