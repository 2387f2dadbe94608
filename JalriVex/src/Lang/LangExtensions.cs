/*
 * Looks up any object's string form in the translation table for the configured language, and
 * returns the key itself when no translation is found. It logs a warning only when
 * RegisterRuntimeFlag accepts that missing key's flag.
 */
using System.Text;
using System.Windows.Forms;
using JalriVex.Cfg;
using log4net;

namespace JalriVex.Lang
{
    public static class LangExtensions
    {

        public static string getTranslation(this object key, string subFolder = "UI", string name = "UI" )
        {
            string keyStr = key.ToString();
            string result = LanguageManager.GetString(keyStr, CfgCache.Language, subFolder, name);
            // A result equal to the key counts as a missing translation.
            if (result == keyStr)
            {
                // For example, key "Save" with the defaults gives language + ":UI:UI:Save".
                string missingKey = CfgCache.Language + ":" + subFolder + ":" + name + ":" + keyStr;
                if (CfgCache.RegisterRuntimeFlag("MissingTranslation:" + missingKey))
                    log.Warn("Missing translation for key '" + keyStr + "' in language '" + CfgCache.Language + "' (subFolder='" + subFolder + "', name='" + name + "')");
            }
            return result;

        }

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
