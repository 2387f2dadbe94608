/*
 * Looks up translated texts in embedded resources, creating one ResourceManager per resource base
 * name and keeping it in a shared dictionary. GetString first asks the requested resource, then
 * falls back to the "Substitutions" resource in the same subfolder, and finally returns the key
 * itself. Lookup exceptions are swallowed, and only the first one is logged.
 */
using JalriVex.Cfg;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace JalriVex.Lang
{
    /// <summary>
    /// Language-specific texts looked up in the resource files, one resource set per language.
    /// </summary>
    internal static class LanguageManager
    {
        /// <summary>
        /// Get singleton logging facility reference
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Keyed by resource base name; entries are added on first use and never removed.
        /// </summary>
        static Dictionary<String, ResourceManager> cache = new Dictionary<String, ResourceManager>();

        internal static ResourceManager GetResourceManager(String lang, String subFolder, String name)
        {
            // Resource base name, for example lang "de", subFolder "UI", name "UI" gives
            // "JalriVex.Lang.UI.de-UI".
            String key = "JalriVex.Lang." + subFolder + "." + lang + "-" + name;
            if (!cache.ContainsKey(key))
            {
                ResourceManager resourceManager = new System.Resources.ResourceManager(key, System.Reflection.Assembly.GetExecutingAssembly());

                // Resource keys then match regardless of case.
                resourceManager.IgnoreCase = true;
                cache.Add(key, resourceManager);
            }
            return cache[key];
        }

        /// <summary>
        /// Shared by every language and key, so after the first warning later lookup exceptions go
        /// unlogged.
        /// </summary>
        static bool errorMessageLogged = false;  // once only 

        internal static String GetString(String key, String lang, String subFolder = "UI", String resFileName = "UI")
        {
            string str = "";
            try
            {
                str = GetResourceManager(lang, subFolder, resFileName).GetString(key);
            }
            catch (Exception e)
            {
                if (!errorMessageLogged)
                {
                    log.Warn("Exception '" + e.Message + "' while searching for translation of lang=" + lang + " subFolder=" + subFolder + " resFileName=" + resFileName + " key=" + key + " ");
                    errorMessageLogged = true;
                }
            }
            // Null means the key is missing from the resource; empty means the lookup threw.
            if (String.IsNullOrEmpty(str))
            {

                // Only the default UI/UI pair falls back, so the recursion goes one level deep:
                // the Substitutions call takes the else branch.
                if (subFolder == "UI" && resFileName == "UI")
                {
                    str = GetString(key, lang, subFolder: subFolder, resFileName: "Substitutions");
                }
                else
                {
                    // An untranslated key such as "Save" is returned as "Save".
                    str = key;
                    if (Settings.IsDetailedLogging)
                    {
                        log.Info("Missing translation of '" + key + "' for language " + lang + " expected in " + resFileName);
                    }
                }
            }

            return str;
        }

        internal static String GetString(int key, String lang, String subFolder = "UI", String name = "UI") => GetString(key.ToString(), lang, subFolder: subFolder, resFileName: name);

    }
}
