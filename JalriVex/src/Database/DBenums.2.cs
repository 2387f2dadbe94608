/*
 * Mirrors the application's enum types as database tables named ENUM_ plus the upper-cased type
 * name. Each table holds one row per enum value, with its name and Czech, German and English
 * descriptions. A lazily created singleton keeps the result of checkEnums after a success, and the
 * work is repeated only on a new instance, which InstanceDispose forces. When the stored
 * application version differs from the assembly file version, every enum goes through the
 * create-and-fill path; otherwise only those whose table checkTable does not report are built.
 */
using JalriVex.Cfg;

using FennoBex;
using log4net;
using System;
using System.Collections.Generic;
using JalriVex.Lang;
using System.Linq;
using JalriVex.Common;
using System.Reflection;

namespace JalriVex.Database
{
    /// <summary>
    /// Enumerations as database tables
    /// </summary>
    public class DBenums :IDisposable
    {

        static private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Cleared by Dispose; the next Instance read then creates an object with enumsReady false.
        /// </summary>
        static private DBenums instance = null;
        /// <summary>
        /// Each name must match a type in JalriVex.Enums. Its table is ENUM_ plus the upper-cased
        /// name, e.g. "AlarmEvent" becomes ENUM_ALARMEVENT.
        /// </summary>
        private static readonly String[] MyEnums = {
            "Alarm",
            "AlarmEvent",
            "ColumnFormat",
            "Commodity",
            "Event",
            "EventGroup",
            "EventVariable",
            "FileStatus",
            "HumidificationType",
            "HumidityMeasuring",
            "ChamberType",
            "CheckResult",
            "JakOchlaz",
            "JeEgaliz",
            "JeProhrev",
            "JeZlahod",
            "LogType",
            "Phase",
            "ProcessType",
            "RecipeType",
            "Species",
            "SpeciesClass",
            "TypRadu",
            "YesNo"
        };

        /// <summary>
        /// False when no instance exists, or when the last checkEnums on the current one had a
        /// failure or has not run.
        /// </summary>
        internal static bool IsReady { get => instance?.enumsReady ?? false; }
        internal static DBenums Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DBenums();
                }
                return instance;
            }
        }

        static internal event HandlerMessage eStatusBarMessage;

        internal static void eMessage(String message, Int32 incrementProgressBar = 0, Int32 initProgressBar = 0)
        {
            DBenums.eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }

        private Boolean enumsReady = false;
        /// <summary>
        /// Guards against re-entry: a nested call while the loop runs returns enumsReady, still
        /// false, without doing any work.
        /// </summary>
        private Boolean bussy = false;


        internal Boolean checkEnums()
        {
            if (!enumsReady && !bussy)
            {
                bussy = true;
                Boolean success = true;
                // Compared as strings. When the stored value is absent or differs, every enum is
                // created and filled even if its table already exists.
                Boolean recreateTable = Settings.AssemblyFileVersion != CfgCache.GetParameter(Settings.keyAppVerEnumsCreate);
                // &= still calls checkEnum for each name after a failure, so one bad enum does not
                // stop the rest.
                foreach (String enumEntry in MyEnums) success &= checkEnum(enumEntry, recreateTable);
                // The version is stored even when an enum failed, so the forced rebuild happens
                // once per version.
                CfgCache.SetParameter(Settings.keyAppVerEnumsCreate, Settings.AssemblyFileVersion);
                enumsReady = success;
                bussy = false;
            }
            return enumsReady;
        }

        private Boolean checkEnum(String enumName, Boolean forceRecreate = false)
        {
            String tableName = "ENUM_" + enumName.ToUpper();
            Boolean success = false;
            try
            {
                // An existing table is kept as it is unless a rebuild is forced; its rows are not
                // compared with the enum.
                if (!forceRecreate && MsSql.checkTable(tableName))
                {
                    return true;
                }
                eMessage($"Creating enum-table '{enumName}'");
                Type t = Type.GetType("JalriVex.Enums." + enumName);
                MsSql.checkTable(tableName, new String[] { string.Format(MsSql.ENUMERATION_TABLE_CREATE_PATTERN, tableName) }, true);
                foreach (KeyValuePair<Int32, String> enumEntry in CommonUtilities.GetEnumEntries(t).ToList())
                {
                    String sCZ = LanguageManager.GetString(enumEntry.Key, "CZ", "Enums", enumName);
                    String sEN = LanguageManager.GetString(enumEntry.Key, "EN", "Enums", enumName);
                    String sDE = LanguageManager.GetString(enumEntry.Key, "DE", "Enums", enumName);
                    // An empty translation, or one equal to the numeric key as text, falls back to
                    // the member name. Example: key 2 looked up as "2" stores the member name
                    // instead.
                    if (CommonUtilities.IsNullOrEmpty(sCZ) || (sCZ == enumEntry.Key.ToString())) sCZ = enumEntry.Value;
                    if (CommonUtilities.IsNullOrEmpty(sDE) || (sDE == enumEntry.Key.ToString())) sDE = enumEntry.Value;
                    if (CommonUtilities.IsNullOrEmpty(sEN) || (sEN == enumEntry.Key.ToString())) sEN = enumEntry.Value;
                    // Values go in as parameters, so descriptions containing quotes need no
                    // escaping.
                    MsSql.execNonQuery(
                        string.Format("insert into {0} (VALUE,NAME,DESCRIPTION_CZ,DESCRIPTION_DE,DESCRIPTION_EN) values (@VALUE,@NAME,@DESCRIPTION_CZ,@DESCRIPTION_DE,@DESCRIPTION_EN)", tableName),
                        new Dictionary<String, Object>() {
                            {"@VALUE", enumEntry.Key},
                            {"@NAME", enumEntry.Value},
                            {"@DESCRIPTION_CZ", sCZ},
                            {"@DESCRIPTION_DE", sDE},
                            {"@DESCRIPTION_EN", sEN},
                        },
                        false
                    );
                }
                success = true;
            }
            catch (Exception e)
            {
                // Any failure, including one partway through the inserts, is logged and reported
                // as false; rows inserted before it stay.
                log.Error(e);
            }
            return success;
        }

        public static void InstanceDispose()
        {
            instance?.Dispose();
        }

        /// <summary>
        /// Clears the static instance field, whichever object is disposed.
        /// </summary>
        public void Dispose()
        {
            instance = null;
        }
    }
}
