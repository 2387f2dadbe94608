/*
 * Gets the colour set for a phase or alarm event from the parameter named by a settings prefix
 * plus the enum name.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Enums;
using System.Drawing;

namespace JalriVex.UI.ASB
{
    internal static class ColorExtensions
    {
        internal static Color GetColor(this Phase phase) => $"{Settings.ColorsPhasePrefix}{phase}".getColorOfParameter();

        internal static Color GetColor(this AlarmEvent alarmEvent) => $"{Settings.ColorsAlarmsPrefix}{alarmEvent}".getColorOfParameter();
    }
}
