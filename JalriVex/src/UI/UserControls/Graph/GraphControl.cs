/*
 * Draws a recorded process as a line chart. fill reads the process rows on a worker thread and
 * keeps only rows whose converted time is a DateTime. It builds one GraphLine for each column
 * whose colour key is checked in CfgCache, and takes the phase ranges of the first row's folder.
 * It then sets the value range from the statistics of the drawn columns, publishes the new state
 * and asks for a repaint. OnPaint maps times and values into a plot rectangle, then draws the
 * phase bands, the heat-treatment shading, the axis labels, the lines and a legend whose entries
 * follow the order of Lines.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Database.Rows;
using JalriVex.Database.TablesViews;
using JalriVex.UI.ASB;
using FennoBex;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalriVex.UI.UserControls.Graph
{
    /// <summary>
    /// The process over time, drawn with GDI+: the phases as bands in their PHASE_ colours, the
    /// heat-treatment span shaded, one line per PROCESS column whose GRAPH_ setting is checked and
    /// a legend. The value axis spans the statistics of the drawn columns.
    /// </summary>
    public class GraphControl : BaseControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Values has one entry per element of Times, since both come from the same filtered rows,
        /// and holds NaN where the cell is DBNull.
        /// </summary>
        internal class GraphLine
        {
            internal string Column;
            internal string Label;
            internal Color Color;
            internal double[] Values;
        }

        /// <summary>
        /// Captions of the lines by upper-cased column name; a column without one shows its name.
        /// </summary>
        public Dictionary<string, string> Translations { get; set; }

        internal DateTime[] Times { get; private set; } = new DateTime[0];
        internal List<GraphLine> Lines { get; private set; } = new List<GraphLine>();
        internal List<PhaseRange> PhaseRanges { get; private set; } = new List<PhaseRange>();
        private RowHtrun htrun;
        /// <summary>
        /// Until fill runs, the value axis is 0 to 1, so y never divides by a zero span.
        /// </summary>
        private double minValue, maxValue = 1;

        public GraphControl()
        {
            // ResizeRedraw repaints the whole control on resize because the plot layout depends on
            // Width and Height.
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>
        /// The colours and the lines to draw come from the configuration.
        /// </summary>
        internal bool getReady()
        {
            // Reports only whether SQLliteDB is ready; nothing is loaded here.
            return SQLliteDB.IsReady;
        }

        internal async Task fill(DataTable processRows, List<RowProcessStatistics> statistics, RowHtrun htrun)
        {
            try
            {
                // Rows without a DateTime are dropped here, so an index into Times and into every
                // Values array points at the same row.
                var rows = processRows.Rows.Cast<DataRow>().Where(r => r[Settings.DATETIMECONVERTED] is DateTime).ToList();
                var lines = new List<GraphLine>();
                var phaseRanges = new List<PhaseRange>();
                await Task.Run(() =>
                {
                    foreach (DataColumn column in processRows.Columns)
                    {
                        string key = Settings.ColorsGraphPrefix + column.ColumnName.ToUpper();
                        if (!CfgCache.GetParameterChecked(key))
                            continue;
                        string label = null;
                        // On a miss TryGetValue leaves label null, so the caption falls back to
                        // the column name in its original case.
                        Translations?.TryGetValue(column.ColumnName.ToUpper(), out label);
                        lines.Add(new GraphLine
                        {
                            Column = column.ColumnName.ToUpper(),
                            Label = label ?? column.ColumnName,
                            Color = CfgCache.GetParameterCheckedColor(key),
                            Values = rows.Select(r => r[column] == DBNull.Value ? double.NaN : r[column].toDouble()).ToArray()
                        });
                    }
                    // The folder is taken from the first row only; with no rows the phase list
                    // stays empty.
                    if (rows.Count > 0)
                        phaseRanges = TblProcess.getPhaseRanges(Convert.ToInt32(rows[0]["FOLDERID"]));
                    // The rest only sets fields; the repaint is marshalled below, so the caller's
                    // thread need not be free to go on.
                }).ConfigureAwait(false);

                // For example, drawn statistics with a Min of 3 and -5 and a Max of 40 and 12 give
                // minValue Math.Min(0, -6) = -6 and maxValue 41; a lowest Min of 3 would give
                // Math.Min(0, 2) = 0.
                var drawn = statistics.Where(s => lines.Any(l => l.Column == s.ColumnName.ToUpper())).ToList();
                // Statistics hold whole numbers, so the axis gets one unit on each side.
                minValue = Math.Min(0, drawn.Count > 0 ? drawn.Min(s => s.MinValue) - 1 : 0);
                maxValue = drawn.Count > 0 ? drawn.Max(s => s.MaxValue) + 1 : 1;
                Times = rows.Select(r => (DateTime)r[Settings.DATETIMECONVERTED]).ToArray();
                Lines = lines;
                PhaseRanges = phaseRanges;
                this.htrun = htrun;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                eMessage(ex.Message);
            }
            // The repaint is requested outside the try, so it also happens after an error.
            Utilities.InvokeIfRequired(this, Invalidate);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.Clear(CfgCache.GetParameter(Settings.keyGraphBackgroundColor).toRGBcolor());
            // With fewer than two times, or an end not after the start, the span in seconds that x
            // divides by would be zero or negative, so only the background is drawn.
            if (Times.Length < 2 || Times[Times.Length - 1] <= Times[0])
                return;

            // Only a setting that reads as false hides the legend.
            bool showLegend = CfgCache.GetParameter(Settings.keyShowGraphLegend).toBoolean() != false;
            var legend = showLegend ? layoutLegend(g, Width - 20) : new List<RectangleF>();
            float legendHeight = legend.Count > 0 ? legend.Max(r => r.Bottom) : 0;
            // The left margin of 60 holds the value labels; below the plot there is room for the
            // time labels and the legend rows, so Width 600, Height 400, Font.Height 15 and no
            // legend give 60,10,520,353.
            var plot = new RectangleF(60, 10, Width - 80, Height - 32 - Font.Height - legendHeight);
            if (plot.Width < 10 || plot.Height < 10)
                return;

            DateTime start = Times[0];
            double seconds = (Times[Times.Length - 1] - start).TotalSeconds;
            // Linear time mapping: over a 600 s span with plot.Left 60 and Width 520, a time 300 s
            // in lands at 60 + 0.5 × 520 = 320.
            float x(DateTime t) => plot.Left + (float)((t - start).TotalSeconds / seconds * plot.Width);
            // Screen y grows downward, so minValue maps to plot.Bottom and maxValue to plot.Top.
            float y(double v) => plot.Bottom - (float)((v - minValue) / (maxValue - minValue) * plot.Height);

            foreach (var range in PhaseRanges)
            {
                using (var brush = new SolidBrush(range.Phase.GetColor()))
                    g.FillRectangle(brush, x(range.Start), plot.Top, x(range.End) - x(range.Start), plot.Height);
                g.DrawString(CommonUtilities.GetDescription(range.Phase), Font, Brushes.DimGray, x(range.Start) + 2, plot.Top + 2);
            }
            if (htrun != null && htrun.IsValid())
            {
                // The opacity setting is a percentage turned into alpha and clamped to 0..255; 40
                // gives 102.
                int alpha = (int)Math.Max(0, Math.Min(255, CfgCache.GetParameter(Settings.keyGraphOpacityHeatreatment).toDouble() * 255 / 100));
                using (var brush = new SolidBrush(Color.FromArgb(alpha, CfgCache.GetParameter(Settings.keyGraphColorHeatreatment).toRGBcolor())))
                    g.FillRectangle(brush, x(htrun.HtBegin), plot.Top, x(htrun.HtEnd) - x(htrun.HtBegin), plot.Height);
            }

            g.DrawRectangle(Pens.Gray, plot.X, plot.Y, plot.Width, plot.Height);
            // Six ticks, i = 0..5, split each axis into fifths.
            for (int i = 0; i <= 5; i++)
            {
                double value = minValue + (maxValue - minValue) * i / 5;
                g.DrawString(value.getRounded(1).toCultureString(), Font, Brushes.Black, 2, y(value) - Font.Height / 2);
                DateTime time = start.AddSeconds(seconds * i / 5);
                var text = time.ToDateString();
                // Each time label is shifted left by i/5 of its width, so the first starts at its
                // tick and the last ends at the plot's right edge.
                g.DrawString(text, Font, Brushes.Black, x(time) - g.MeasureString(text, Font).Width * i / 5, plot.Bottom + 4);
            }

            // The clip keeps only the data lines inside the frame when values pass the axis range.
            g.SetClip(plot);
            // Not more than about one point a pixel is drawn.
            int step = Math.Max(1, Times.Length / (int)plot.Width);
            foreach (var line in Lines)
            {
                using (var pen = new Pen(line.Color, 1.5f))
                {
                    var points = new List<PointF>();
                    for (int i = 0; i < Times.Length; i += step)
                    {
                        // A missing value flushes the points gathered so far, leaving a gap in the
                        // line.
                        if (double.IsNaN(line.Values[i]))
                        {
                            drawLines(g, pen, points);
                            continue;
                        }
                        points.Add(new PointF(x(Times[i]), y(line.Values[i])));
                    }
                    drawLines(g, pen, points);
                }
            }
            g.ResetClip();

            // legend[i] belongs to Lines[i], since layoutLegend adds one rectangle per line in
            // order.
            for (int i = 0; i < legend.Count; i++)
            {
                var r = legend[i];
                // The legend starts 12 + Font.Height below the plot, under the time labels; the
                // colour swatch sits 10 px in and the caption 30 px in.
                float top = plot.Bottom + 12 + Font.Height + r.Top;
                using (var brush = new SolidBrush(Lines[i].Color))
                    g.FillRectangle(brush, r.Left + 10, top + Font.Height / 2 - 2, 16, 4);
                g.DrawString(Lines[i].Label, Font, Brushes.Black, r.Left + 30, top);
            }
        }

        private static void drawLines(Graphics g, Pen pen, List<PointF> points)
        {
            // GDI+ DrawLines needs at least two points; a single isolated point is dropped, and
            // the list is cleared either way so the next segment starts empty.
            if (points.Count > 1)
                g.DrawLines(pen, points.ToArray());
            points.Clear();
        }

        /// <summary>
        /// Places the legend entries in rows of the given width, relative to the legend's corner.
        /// </summary>
        private List<RectangleF> layoutLegend(Graphics g, float width)
        {
            var res = new List<RectangleF>();
            float left = 0, top = 0;
            foreach (var line in Lines)
            {
                float w = g.MeasureString(line.Label, Font).Width + 40;
                // A row wraps only when it is not empty, so an entry wider than the row sits
                // alone. With width 580, entries 200, 250 and 180 put the third on a new row at
                // top Font.Height + 4.
                if (left > 0 && left + w > width)
                {
                    left = 0;
                    top += Font.Height + 4;
                }
                res.Add(new RectangleF(left, top, w, Font.Height));
                left += w;
            }
            return res;
        }
    }
}
