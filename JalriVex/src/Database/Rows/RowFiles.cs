/*
 * Holds one file's row: its name, last-change time, size, database status and a working check
 * flag, plus name parts derived from FileName. FullName builds the path by looking up the owning
 * folder through DB.Instance.Folders by FolderId and passing FileName to that folder's
 * getFullName. The static description map is built once from the Description attributes.
 */
using JalriVex.Cfg;
using JalriVex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JalriVex.Database.Rows
{
    public class RowFiles : RoBase
    {

        [Description("Jméno souboru")]
        public string FileName { get; set; }

        [Description("Datum a čas poslední změny souboru.")]
        public DateTime FileDate { get; set; }

        [Description("Velikost souboru [Byte]")]
        public long FileSize { get; set; }

        [Description("Stav souboru z hlediska databáze")]
        public FileStatus Status { get; set; }
        
        [Description("Pracovní příznak pro zpracování")]
        public CheckResult CheckResult { get; set; }


        /// <summary>
        /// Returns the text before the last dot. "data.csv" gives "data", "a.b.c" gives "a.b", a
        /// name with no dot comes back whole, and ".cfg" gives an empty string.
        /// </summary>
        internal string OnlyName
        {
            get
            {
                if (string.IsNullOrEmpty(FileName))
                {
                    return "";
                }

                int pos = FileName.LastIndexOf('.');
                if (pos == 0)
                {
                    return "";
                }

                if (pos < 0)
                {
                    return FileName;
                }

                return FileName.Substring(0, pos);
            }
        }

        internal string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(FileName))
                {
                    return "";
                }

                // A FolderId of 0 means no folder is assigned, so no path is built. An id that
                // matches no folder gives null rather than an empty string, through the
                // null-conditional call.
                if (FolderId == 0)
                {
                    return "";
                }

                RowFolders folder = DB.Instance.Folders.getRowById(FolderId);
                return folder?.getFullName(FileName);                
            }
        }

        internal string FileType
        {
            get
            {
                if (string.IsNullOrEmpty(FileName))
                {
                    return "";
                }

                int pos = FileName.LastIndexOf('.');
                // A dot in the first position counts as no extension, and OnlyName returns empty
                // for the same name, so ".cfg" yields neither part. A trailing dot, as in "a.",
                // gives an empty type.
                if (pos <= 0)
                {
                    return "";
                }

                // Upper-cased text after the last dot: "data.csv" gives "CSV"; a name without a
                // dot has none.
                return FileName.Substring(pos+1).ToUpper();
            }
        }

        /// <summary>
        /// Every property starts at a defined value: an empty name, Settings.MsSqlDateTimeMinValue
        /// for the date, zero size and Unknown for both states.
        /// </summary>
        internal RowFiles()
        {
            FileName = string.Empty;
            FileDate = Settings.MsSqlDateTimeMinValue;
            FileSize = 0;
            Status = FileStatus.Unknown;
            CheckResult = CheckResult.Unknown;
        }

        /// <summary>
        /// Initialized when the type is first used. An instance is created only to obtain its Type,
        /// so the internal constructor also runs here.
        /// </summary>
        private static Dictionary<string, string> propertiesDescription = GetPropertiesDescription(((new RowFiles()).GetType()), true);
        internal static Dictionary<string, string> PropertiesDescription
        {
            get
            {
                return propertiesDescription;
            }
        }

    }
}
