/*
 * Keeps one row of parameters per folder in the PARAM table and moves them between a binary
 * parameter file, RowParam objects and the database. integrate is the path for files: it parses
 * the file through RowParam.getRow, ties the result to a folder, obtains that folder's ROWID and
 * writes every parameter column with updateRow. getRow goes the other way, turning a reader record
 * into a RowParam with NULLs read as zero or false. The UNIQUE (FOLDERID) constraint is what lets
 * a folder id alone identify the row.
 */
using JalriVex.Database.Rows;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace JalriVex.Database.TablesViews
{
    internal class TblParam : TbBase<RowParam>
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Passes the PARAM column list through the same create-table pattern the FAZE table uses.
        /// The four flag columns are BIT, the selectors TINYINT, the counts INT and the rest
        /// NUMERIC.
        /// </summary>
        internal TblParam() : base("PARAM")
        {
            check(string.Format(MsSql.CREATE_TABLE_REFERENCE_FOLDER_PATTERN, TableName,
                $"[JEZIMNI] BIT, [JEVETROHREV] BIT, [JEREVERZ] BIT, [JETEMPER] BIT, [CIDLAMERENI] TINYINT, [REGULOTAC] TINYINT, [PRODLEVREVERZ] NUMERIC, [STRMSUSENI] NUMERIC, [STRMHT] NUMERIC, [POVOLPREGAL] NUMERIC, [POVOLPRHT] NUMERIC, [POKLESTEPLOT] NUMERIC, [HYSTEREZETEPLOTY] NUMERIC, [PRECHODSUSENI] NUMERIC, [FREQENCVETR] NUMERIC, [PERIODARCHIV] NUMERIC, [OTACCERP] NUMERIC, [ROZHRANTOP] TINYINT, [DOPUSTPLN] INT, [DOPUSTPAUZ] INT, [ZIMNITOP] TINYINT, [MERENITM] TINYINT, [SERVTOPREVRZ] INT, [SERVVETRREVRZ] INT, [SERVVETRROZMRZ] INT, [MINTEPLVSTUPVOD] NUMERIC, [OMEZSERVTOP] TINYINT, [HYSTERSERVTOP] TINYINT, CONSTRAINT {TableName}_UQ UNIQUE (FOLDERID)"));
        }

        /// <summary>
        /// Fills the base columns, then each PARAM column, reading a NULL BIT column as false and
        /// any other NULL column as 0.
        /// </summary>
        internal override RowParam getRow(DbDataReader dataReader)
        {
            RowParam row = new RowParam();

            try
            {
                fillBaseRow(dataReader, row);
                // The && short-circuits, so Convert.ToBoolean is reached only for a non-null
                // value.
                row.JeZimni = (!dataReader["JEZIMNI"].Equals(DBNull.Value)) && Convert.ToBoolean(dataReader["JEZIMNI"]);
                row.JeVetrOhrev = (!dataReader["JEVETROHREV"].Equals(DBNull.Value)) && Convert.ToBoolean(dataReader["JEVETROHREV"]);
                row.JeReverz = (!dataReader["JEREVERZ"].Equals(DBNull.Value)) && Convert.ToBoolean(dataReader["JEREVERZ"]);
                row.JeTemper = (!dataReader["JETEMPER"].Equals(DBNull.Value)) && Convert.ToBoolean(dataReader["JETEMPER"]);
                // TINYINT columns are converted to byte, with 0 standing in for NULL.
                row.CidlaMereni = (dataReader["CIDLAMERENI"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["CIDLAMERENI"]);
                row.RegulOtac = (dataReader["REGULOTAC"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["REGULOTAC"]);
                row.ProdlevReverz = (dataReader["PRODLEVREVERZ"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["PRODLEVREVERZ"]);
                row.StrmSuseni = (dataReader["STRMSUSENI"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["STRMSUSENI"]);
                row.StrmHT = (dataReader["STRMHT"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["STRMHT"]);
                row.PovolPrEgal = (dataReader["POVOLPREGAL"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["POVOLPREGAL"]);
                row.PovolPrHT = (dataReader["POVOLPRHT"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["POVOLPRHT"]);
                row.PoklesTeplot = (dataReader["POKLESTEPLOT"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["POKLESTEPLOT"]);
                row.HysterezeTeploty = (dataReader["HYSTEREZETEPLOTY"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["HYSTEREZETEPLOTY"]);
                row.PrechodSuseni = (dataReader["PRECHODSUSENI"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["PRECHODSUSENI"]);
                row.FreqencVetr = (dataReader["FREQENCVETR"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["FREQENCVETR"]);
                row.PeriodArchiv = (dataReader["PERIODARCHIV"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["PERIODARCHIV"]);
                row.OtacCerp = (dataReader["OTACCERP"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["OTACCERP"]);
                row.RozhranTop = (dataReader["ROZHRANTOP"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["ROZHRANTOP"]);
                row.DopustPln = (!dataReader["DOPUSTPLN"].Equals(DBNull.Value)) ? Convert.ToInt16(dataReader["DOPUSTPLN"]) : 0;
                row.DopustPauz = (!dataReader["DOPUSTPAUZ"].Equals(DBNull.Value)) ? Convert.ToInt16(dataReader["DOPUSTPAUZ"]) : 0;
                row.ZimniTop = (dataReader["ZIMNITOP"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["ZIMNITOP"]);
                row.MereniTm = (dataReader["MERENITM"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["MERENITM"]);
                row.ServTopRevrz = (!dataReader["SERVTOPREVRZ"].Equals(DBNull.Value)) ? Convert.ToInt16(dataReader["SERVTOPREVRZ"]) : 0;
                row.ServVetrRevrz = (!dataReader["SERVVETRREVRZ"].Equals(DBNull.Value)) ? Convert.ToInt16(dataReader["SERVVETRREVRZ"]) : 0;
                row.ServVetrRozmrz = (!dataReader["SERVVETRROZMRZ"].Equals(DBNull.Value)) ? Convert.ToInt16(dataReader["SERVVETRROZMRZ"]) : 0;
                row.MinTeplVstupVod = (dataReader["MINTEPLVSTUPVOD"].Equals(DBNull.Value)) ? 0 : Convert.ToDouble(dataReader["MINTEPLVSTUPVOD"]);
                row.OmezServTop = (dataReader["OMEZSERVTOP"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["OMEZSERVTOP"]);
                row.HysterServTop = (dataReader["HYSTERSERVTOP"].Equals(DBNull.Value)) ? (byte)0 : Convert.ToByte(dataReader["HYSTERSERVTOP"]);
            }
            catch (Exception ex)
            {
                // Any read or conversion error is logged and the partly filled row is still
                // returned. The columns after the failing one keep their defaults.
                log.Error(ex);
            }
            return row;
        }
        /// <summary>
        /// Stores the parameters read from the file in the database.
        /// </summary>
        /// <param name="fileName">Parameter file (full path)</param>
        /// <param name="folderId">Id of the folder the file belongs to</param>
        internal bool integrate(string fileName, long folderId)
        {
            RowParam param;

            // Stays false unless updateRow reports exactly one changed row. An exception from
            // opening the file, parsing it or the database skips the assignment and is only
            // logged.
            bool success = false;

            try
            {
                // The using block disposes the reader, and with it the file stream, before any
                // database work starts. FileMode.Open throws when the file does not exist, which
                // the catch below turns into false.
                using (BinaryReader reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
                {
                    // RowParam.getRow parses the parameter values from the binary stream; the
                    // folder and row ids are set on the result afterwards.
                    param = RowParam.getRow(reader);
                }
                param.FolderId = folderId;
                // updateRow only updates, so the target row must already exist. getRowIdForFolder
                // supplies the ROWID of the folder's row, which the UNIQUE (FOLDERID) constraint
                // keeps to one.
                param.RowId = getRowIdForFolder(folderId, true);

                // The assignment inside the condition stores the update result as the method's
                // return value and picks the log message in the same step.
                if (success = updateRow(param))
                {
                    log.Info("File='" + fileName + "' red succesfully");
                }
                else
                {
                    log.Error("File='" + fileName + "' not integrated)");
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return success;
        }

        internal bool updateRow(RowParam row)
        {
            // Writes every parameter column of the row with the given ROWID. FOLDERID is not among
            // the columns set, so the row keeps its folder. Returns true only when exactly one row
            // changed, so a RowId that matches no row gives false.
            return MsSql.execNonQuery("update " + TableName + " set JEZIMNI=@JEZIMNI, JEVETROHREV=@JEVETROHREV, JEREVERZ=@JEREVERZ, JETEMPER=@JETEMPER, CIDLAMERENI=@CIDLAMERENI, REGULOTAC=@REGULOTAC, PRODLEVREVERZ=@PRODLEVREVERZ, STRMSUSENI=@STRMSUSENI, STRMHT=@STRMHT, POVOLPREGAL=@POVOLPREGAL, POVOLPRHT=@POVOLPRHT, POKLESTEPLOT=@POKLESTEPLOT, HYSTEREZETEPLOTY=@HYSTEREZETEPLOTY, PRECHODSUSENI=@PRECHODSUSENI, FREQENCVETR=@FREQENCVETR, PERIODARCHIV=@PERIODARCHIV, OTACCERP=@OTACCERP, ROZHRANTOP=@ROZHRANTOP, DOPUSTPLN=@DOPUSTPLN, DOPUSTPAUZ=@DOPUSTPAUZ, ZIMNITOP=@ZIMNITOP, MERENITM=@MERENITM, SERVTOPREVRZ=@SERVTOPREVRZ, SERVVETRREVRZ=@SERVVETRREVRZ, SERVVETRROZMRZ=@SERVVETRROZMRZ, MINTEPLVSTUPVOD=@MINTEPLVSTUPVOD, OMEZSERVTOP=@OMEZSERVTOP, HYSTERSERVTOP=@HYSTERSERVTOP where ROWID=@ROWID",
                        new Dictionary<string, object>() {
                    {"@ROWID",row.RowId },
                    {"@FOLDERID",row.FolderId},
                    {"@JEZIMNI",row.JeZimni},
                    {"@JEVETROHREV",row.JeVetrOhrev},
                    {"@JEREVERZ",row.JeReverz},
                    {"@JETEMPER",row.JeTemper},
                    {"@CIDLAMERENI",row.CidlaMereni},
                    {"@REGULOTAC",row.RegulOtac},
                    {"@PRODLEVREVERZ",row.ProdlevReverz},
                    {"@STRMSUSENI",row.StrmSuseni},
                    {"@STRMHT",row.StrmHT},
                    {"@POVOLPREGAL",row.PovolPrEgal},
                    {"@POVOLPRHT",row.PovolPrHT},
                    {"@POKLESTEPLOT",row.PoklesTeplot},
                    {"@HYSTEREZETEPLOTY",row.HysterezeTeploty},
                    {"@PRECHODSUSENI",row.PrechodSuseni},
                    {"@FREQENCVETR",row.FreqencVetr},
                    {"@PERIODARCHIV",row.PeriodArchiv},
                    {"@OTACCERP",row.OtacCerp},
                    {"@ROZHRANTOP",row.RozhranTop},
                    {"@DOPUSTPLN",row.DopustPln},
                    {"@DOPUSTPAUZ",row.DopustPauz},
                    {"@ZIMNITOP",row.ZimniTop},
                    {"@MERENITM",row.MereniTm},
                    {"@SERVTOPREVRZ",row.ServTopRevrz},
                    {"@SERVVETRREVRZ",row.ServVetrRevrz},
                    {"@SERVVETRROZMRZ",row.ServVetrRozmrz},
                    {"@MINTEPLVSTUPVOD",row.MinTeplVstupVod},
                    {"@OMEZSERVTOP",row.OmezServTop},
                    {"@HYSTERSERVTOP",row.HysterServTop} 
                        }) == 1;
        }
    }
}
