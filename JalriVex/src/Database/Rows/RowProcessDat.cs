/*
 * Reads one process record from a binary file as two consecutive Single values. The first value is
 * rounded through Utilities.getRounded and stored as ProcessID; the second is stored as Kubatura
 * without rounding.
 */
using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using log4net;

using JalriVex.Common;

namespace JalriVex.Database.Rows
{
    public class RowProcessDat : RoBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Description("ID procesu [PPPPPPPKKK = 1000*číslo_procesu+číslo_komory]")]
        public Double ProcessID { get; set; }

        [Description("kubatura náplně [m3]")]
        public Double Kubatura { get; set; }

        internal RowProcessDat()
        {
            ProcessID = 0.0;
            Kubatura = 0.0;
        }

        internal static RowProcessDat getRow(BinaryReader binaryReader)
        {
            // The base stream must be a FileStream; the cast is outside the try, so any other
            // stream type throws to the caller.
            string fileName = ((FileStream)binaryReader.BaseStream).Name;

            var row = new RowProcessDat();
            try
            {
                row.ProcessID = Utilities.getRounded(binaryReader.ReadSingle(), $"ProcessID in {fileName}");
                row.Kubatura = binaryReader.ReadSingle();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return row;
        }
    }
}
