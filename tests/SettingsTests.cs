/*
 * Checks that settings round-trip. Colour config controls and the application settings dialog
 * write values that CfgCache returns after a Reset. Cancel writes nothing, and an invalid opacity
 * stops OK from saving. Captions and species names follow the chosen language. store reads a key
 * before setting it. showAppSettings runs a test's actions from the dialog's Shown handler, closes
 * the dialog if it is still open, and hands any exception to Assert.Null once Show returns.
 */
using JalriVex.Cfg;
using JalriVex.Database;
using JalriVex.Lang;
using JalriVex.UI.Config;
using JalriVex.UI.Nastaveni;
using JalriVex.UI.Prompt;
using System;
using Xunit;

namespace JalriVex.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Keys are a block prefix plus a name, e.g. ColorsCommodityPrefix followed by Elektricity.
        /// </summary>
        private static readonly string elektroColor = Settings.ColorsCommodityPrefix + Enums.Commodity.Elektricity;
        private static readonly string graphLine = Settings.ColorsGraphPrefix + "DG_ACT";

        public SettingsTests()
        {
            ProgramStart.Ensure();
        }

        /// <summary>
        /// As the program stores a setting: read first, so the cache writes to the database.
        /// </summary>
        private static void store(string key, string value)
        {
            CfgCache.GetParameter(key);
            CfgCache.SetParameter(key, value);
        }

        /// <summary>
        /// Shows the dialog as the menu does and acts in it once it is shown.
        /// </summary>
        private static bool showAppSettings(Action<AppSettingsControl> act)
        {
            var prompt = new PromptAppSettings(null);
            Exception error = null;
            // Shown fires once the modal dialog is up, so the actions run inside its message loop;
            // Show returns only after the form closes.
            prompt.PromptForm.Shown += (s, e) =>
            {
                try { act((AppSettingsControl)prompt.PromptControl); }
                catch (Exception ex) { error = ex; }
                // If OK or Cancel already closed the form, Close is skipped.
                if (prompt.PromptForm.Visible)
                    prompt.PromptForm.Close();
            };
            bool confirmed = prompt.Show();
            Assert.Null(error);
            return confirmed;
        }

        [Fact]
        public void ColourElementsSaveWhatTheCacheThenReturns()
        {
            store(elektroColor, "000000");
            store(graphLine, "true|000000");

            var colors = new ConfigControlBase<ConfigElementColor>(SettingsBlock.ColorsCommodity);
            colors.createAndFillControls();
            // The first element must show the "000000" stored before, so the control read the
            // cache.
            Assert.Equal("000000", colors.elements[0].Value);
            colors.elements[0].Value = "12AB56";
            colors.save();
            var graph = new ConfigControlBase<ConfigElementCheckedColor>(SettingsBlock.ColorsGraph);
            graph.createAndFillControls();
            Assert.Equal("true|000000", graph.elements[0].Value);
            // Checked colours are stored as flag|RRGGBB: "false|ABCDEF" unchecks the line and sets
            // the colour AB CD EF that the last two asserts read.
            graph.elements[0].Value = "false|ABCDEF";
            graph.save();

            // The cache is cleared, so these reads must find what save wrote.
            CfgCache.Reset();
            Assert.Equal("12AB56", CfgCache.GetParameter(elektroColor));
            Assert.False(CfgCache.GetParameterChecked(graphLine));
            Assert.Equal(System.Drawing.Color.FromArgb(0xAB, 0xCD, 0xEF).ToArgb(), CfgCache.GetParameterCheckedColor(graphLine).ToArgb());
        }

        [Fact]
        public void AppSettingsRefuseAnInvalidValueThenSaveOnOkAndAskForReload()
        {
            store(Settings.keyGraphColorHeatreatment, "408888");
            // Read before the dialog, to compare after OK.
            string legend = CfgCache.GetParameter(Settings.keyShowGraphLegend);
            string colorAfterRefusal = null;
            bool confirmedAfterRefusal = true;
            int reloads = 0;
            EventHandler onReload = (s, e) => reloads++;
            // Removed after the dialog, so no other test's reloads are counted.
            PromptBase.OnReloadRequest += onReload;

            bool confirmed = showAppSettings(control =>
            {
                var color = (ConfigElementColor)control.editors[Settings.keyGraphColorHeatreatment];
                Assert.Equal("408888", color.Value);
                color.Value = "12AB56";
                // 101 is expected to be refused; the second OK uses 40.
                control.editors[Settings.keyGraphOpacityHeatreatment].Text = "101";
                control.AcceptButton.PerformClick();
                // Read right after the refused OK: still 408888, so nothing was written while one
                // value was invalid.
                colorAfterRefusal = CfgCache.GetParameter(Settings.keyGraphColorHeatreatment);
                confirmedAfterRefusal = control.IsValidAndConfirmed;
                control.editors[Settings.keyGraphOpacityHeatreatment].Text = "40";
                control.AcceptButton.PerformClick();
            });
            PromptBase.OnReloadRequest -= onReload;

            Assert.Equal("408888", colorAfterRefusal);
            Assert.False(confirmedAfterRefusal);
            Assert.True(confirmed);
            // Exactly one reload request, from the accepted OK.
            Assert.Equal(1, reloads);
            CfgCache.Reset();
            Assert.Equal("12AB56", CfgCache.GetParameter(Settings.keyGraphColorHeatreatment));
            Assert.Equal("40", CfgCache.GetParameter(Settings.keyGraphOpacityHeatreatment));
            // The legend was not touched: OK keeps the value the graph reads.
            Assert.Equal(legend, CfgCache.GetParameter(Settings.keyShowGraphLegend));
        }

        [Fact]
        public void CaptionsComeInTheChosenLanguage()
        {
            store(Settings.keyLanguage, "EN");
            string english = "CHAMBER".getTranslation();
            // The language is set back to CZ before the asserts, so later tests run in CZ.
            store(Settings.keyLanguage, "CZ");
            Assert.Equal("Chamber", english);
            Assert.Equal("Komora", "CHAMBER".getTranslation());

            // The species as the program stores them for each language: Spruce is 1.
            Assert.True(DBenums.Instance.checkEnums());
            Assert.Equal(new object[] { "Smrk", "Fichte" },
                MsSql.getDataTable("select DESCRIPTION_CZ, DESCRIPTION_DE from ENUM_SPECIES where VALUE = 1").Rows[0].ItemArray);
        }

        [Fact]
        public void AppSettingsCancelWritesNothing()
        {
            store(Settings.keyGraphColorHeatreatment, "408888");

            bool confirmed = showAppSettings(control =>
            {
                ((ConfigElementColor)control.editors[Settings.keyGraphColorHeatreatment]).Value = "12AB56";
                // Cancel after a change, so the unchanged stored colour shows nothing was written.
                control.CancelButton.PerformClick();
            });

            Assert.False(confirmed);
            CfgCache.Reset();
            Assert.Equal("408888", CfgCache.GetParameter(Settings.keyGraphColorHeatreatment));
        }
    }
}
