/*
 * Builds and fills one SQL lookup table, ENUM_<NAME>, for each enum named in MyEnums, storing each
 * entry's value, name and Czech, German and English descriptions. A single shared instance runs
 * checkEnums, and after a successful pass it keeps answering from enumsReady until InstanceDispose
 * clears the instance. Tables go through the create-and-fill path again when the stored
 * application version differs from the running one. The version is saved only when every enum
 * succeeds.
 */
using JalriVex.Cfg;
using JalriVex.Common;
using JalriVex.Lang;
using FennoBex;
using log4net;
using System;
using System.Linq;
using System.Reflection;

namespace JalriVex.Database
{
    /// <summary>
    /// Singleton
    /// </summary>
    public class DBenums : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static DBenums instance = null;
        private static readonly string[] MyEnums;
        private bool enumsReady = false;
        /// <summary>
        /// Set while checkEnums runs, so a call made during a pass returns the current enumsReady,
        /// false, instead of starting a second pass.
        /// </summary>
        private bool busy=false;

        internal static bool IsReady => instance?.enumsReady ?? false;

        static DBenums()
        {
            // Each name must match an enum type in JalriVex.Enums and gives the table name
            // upper-cased; for example, YesNo becomes ENUM_YESNO.
            MyEnums = new[]
            {
                "Alarm", "AlarmEvent", "ColumnFormat", "Commodity", "EventNum", "EventGroup", "EventVariable",
                "FileStatus", "HumidificationType", "HumidityMeasuring", "ChamberType", "CheckResult",
                "JakOchlaz", "JeEgaliz", "JeProhrev", "JeZlahod", "LogType", "Phase", "ProcessType",
                "RecipeType", "Species", "SpeciesClass", "TypRadu", "YesNo"
            };
        }

        internal static DBenums Instance =>
            instance ?? (instance = new DBenums())
            ;

        internal static event HandlerMessage eStatusBarMessage;

        internal static void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }

 
        internal bool checkEnums()
        {
            // Once a pass has succeeded, this returns true without touching the database. A failed
            // pass leaves enumsReady false, so the next call tries again.
            if (enumsReady || busy)
            {
                return enumsReady;
            }

            busy = true;
            bool enumsOk = true;
            // When the stored version differs from the running assembly's file version, every enum
            // is sent through the create-and-fill path, even where its table already exists.
            bool forceRecreate = Settings.AssemblyFileVersion != CfgCache.GetParameter(Settings.keyAppVerEnumsCreate);
            foreach (var enumName in MyEnums)
            {
                // The non-short-circuit &= keeps checking the remaining enums after one fails.
                enumsOk &= checkEnum(enumName, forceRecreate);
            }

            // The version is stored only when every enum table was built, so a failed one is
            // rebuilt at the next start.
            if (enumsOk)
                CfgCache.SetParameter(Settings.keyAppVerEnumsCreate, Settings.AssemblyFileVersion);
            enumsReady = enumsOk;
            busy = false;
            return enumsReady;
        }

        private bool checkEnum(string enumName, bool forceRecreate = false)
        {
            string tableName = $"ENUM_{enumName.ToUpper()}";
            bool rc = false;
            try
            {
                //pokud existuje ciselnik, nahrani nebude probihat!
                if (!forceRecreate && MsSql.checkTable(tableName))
                {
                    return true;
                }

                //ciselnik se bude vytvaret
                eMessage("Creating enum-table '" + enumName + "'");
                // The name must match a type in JalriVex.Enums that Type.GetType can find without
                // an assembly name: the calling assembly or mscorlib.
                var enumType = Type.GetType("JalriVex.Enums." + enumName);

                MsSql.checkTable(tableName, new []
                {
                    string.Format(MsSql.ENUMERATION_TABLE_CREATE_PATTERN,tableName)
                }, true);

                bool inserted = true;
                foreach (var enumEntry in CommonUtilities.GetEnumEntries(enumType).ToList())
                {
                    string csName = LanguageManager.GetString(enumEntry.Key, "CZ", "Enums", enumName);
                    string enName = LanguageManager.GetString(enumEntry.Key, "EN", "Enums", enumName);
                    string deName = LanguageManager.GetString(enumEntry.Key, "DE", "Enums", enumName);
                    // A translation that is missing or just echoes the numeric key falls back to
                    // the entry's Value. For key 3, a lookup returning "3" stores the Value as the
                    // description. Each language is tested on its own.
                    if (csName.IsNullOrEmpty() || csName == enumEntry.Key.ToString())
                    {
                        csName = enumEntry.Value;
                    }

                    if (deName.IsNullOrEmpty() || deName == enumEntry.Key.ToString())
                    {
                        deName = enumEntry.Value;
                    }

                    if (enName.IsNullOrEmpty() || enName == enumEntry.Key.ToString())
                    {
                        enName = enumEntry.Value;
                    }

                    // Each insert must report exactly one affected row. Any other count marks the
                    // table incomplete, but the loop still inserts the remaining entries.
                    inserted &= MsSql.execNonQuery(
                        $"insert into {tableName} (VALUE,NAME,DESCRIPTION_CZ,DESCRIPTION_DE,DESCRIPTION_EN) values (@VALUE,@NAME,@DESCRIPTION_CZ,@DESCRIPTION_DE,@DESCRIPTION_EN)",
                        new()
                        {
                            { "@VALUE", enumEntry.Key },
                            { "@NAME", enumEntry.Value },
                            { "@DESCRIPTION_CZ", csName },
                            { "@DESCRIPTION_DE", deName },
                            { "@DESCRIPTION_EN", enName }
                        }) == 1;
                }

                // A row that failed to insert leaves the table incomplete.
                rc = inserted;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the enum counts as failed.
                log.Error(ex);
            }

            return rc;
        }

        //Singleton disposal
        public static void InstanceDispose()
        {
            instance?.Dispose();
        }

        /// <summary>
        /// Clears the shared instance field whichever object this is called on; nothing else is
        /// released.
        /// </summary>
        public void Dispose()
        {
            instance = null;
        }
    }
}
