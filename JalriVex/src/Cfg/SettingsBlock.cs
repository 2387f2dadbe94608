/*
 * Lists the settings blocks that SettingsBlockUtils maps to default rows and key prefixes; each
 * member carries a Description attribute text.
 */
namespace JalriVex.Cfg
{
    public enum SettingsBlock
    {
        [System.ComponentModel.Description("Nastavení aplikace")]
        ApplicationSettings,
        [System.ComponentModel.Description("Barvy")]
        ColorsApplication,
        [System.ComponentModel.Description("Barvy komodit")]
        ColorsCommodity,
        [System.ComponentModel.Description("Barvy grafu")]
        ColorsGraph,
        [System.ComponentModel.Description("Barvy fází")]
        ColorsPhase,
        [System.ComponentModel.Description("Barvy alarmů")]
        ColorsAlarm
    }
}
