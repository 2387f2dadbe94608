/*
 * Reads one HT run record from a binary file and decides whether it is usable. getRow reads the
 * record in a fixed order: an Int32, a Single that is rounded through Utilities.getRounded, an
 * Int16, and then an Int32 only if the stream still has bytes. HtBegin and HtEnd are not read from
 * the stream and keep their constructor defaults unless set later. IsValid computes its answer on
 * the first call and returns that cached answer afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ComponentModel;

using log4net;

using JalriVex.Cfg;

namespace JalriVex.Database.Rows
{
    public class RowHtrun : RoBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Null until IsValid first runs, then fixed; later property changes do not refresh it.
        /// </summary>
        private bool? isValid;
        
        [Description("Pořadí posledního záznamu procesu HT v Process.dbf")]
        public Int32 LastProcessRow { get; set; }

        [Description("Teplota ve dřevě [°C] (minimální)")]
        public Double WoodTemperature { get; set; }

        [Description("Doba trvání procesu HT [min] (minimální)")]
        public Int32 ElapsedMinutes { get; set; }

        [Description("Číslo procesu HT")]
        public Int32 HtrunId { get; set; }

        [Description("Začátek procesu HT")]
        public DateTime HtBegin { get; set; }

        [Description("Konec procesu HT")]
        public DateTime HtEnd { get; set; }

        public Boolean IsValid()
        {
            if (!isValid.HasValue)
            {
                // With the constructor defaults HtBegin equals HtEnd, so a row fresh from getRow
                // is invalid unless both dates are assigned before this first call.
                isValid = LastProcessRow > 0 && ElapsedMinutes > 0 && HtEnd.CompareTo(HtBegin) > 0;
            }
            return isValid.Value;
        }

        internal RowHtrun()
        {
            isValid = null;

            LastProcessRow = 0;
            WoodTemperature = 0.0;
            ElapsedMinutes = 0;
            HtrunId = 0;
            HtBegin = Settings.MsSqlDateTimeMinValue;
            HtEnd = Settings.MsSqlDateTimeMinValue;
        }

        internal static RowHtrun getRow(BinaryReader binaryReader)
        {
            // The reader must wrap a FileStream; this cast sits outside the try, so another stream
            // type throws to the caller.
            string fileName = ((FileStream)binaryReader.BaseStream).Name;
            var row = new RowHtrun();
            try
            {
                row.LastProcessRow = binaryReader.ReadInt32();
                row.WoodTemperature = Common.Utilities.getRounded(binaryReader.ReadSingle(), $"WoodTemperature in {fileName}");
                row.ElapsedMinutes = binaryReader.ReadInt16();
                // At end of stream HtrunId is not read and stays 0.
                if (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    row.HtrunId = binaryReader.ReadInt32();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return row;
        }

        /// <summary>
        /// Static initializers run in textual order, so log already exists when this creates a
        /// throwaway instance.
        /// </summary>
        private static Dictionary<string, string> propertiesDescription = GetPropertiesDescription(new RowHtrun().GetType(), true);

        internal static Dictionary<string, string> PropertiesDescription
        {
            get
            {
                return propertiesDescription;
            }
        }
    }
}
