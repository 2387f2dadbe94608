/*
 * Decodes one fixed-size phase record of a recipe from a binary file and checks its values against
 * a fixed range. The reading constructor consumes a byte, seven floats, a byte and a float, 34
 * bytes in all. It passes each float through Utilities.getRounded with a label naming the field
 * and the file. A read failure is caught and kept in ErrMessage rather than thrown, and IsValid
 * then reports false. RowRecipe calls this constructor once per phase while walking its own
 * record, so the stream must already be at the start of a phase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using JalriVex.Common;
using log4net;

namespace JalriVex.Database.Rows
{
    public class RowFaze : RoBase
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //definice zrofrmálů pro čtení na předělané reálné hodnoty ************
        private const double MaxValue = 999; //min a max hodnota je nastavena napevno a jde je číst. může se časem. později změnit
        /// <summary>
        /// Inclusive lower bound for IsValid: zero passes and any negative value fails.
        /// </summary>
        private const double MinValue = 0;

        [Description("ID řádu")]
        public long RecipeId { get; set; }

        [Description("_")]
        public int FazeIdx { get; set; }

        [Description("ID fáze")]
        public byte Faze { get; set; }

        [Description("vlhkost [%]")]
        public double Vlhk { get; set; }

        [Description("suchá teplota prostředí [°C]")]
        public double Ts { get; set; }

        [Description("vlhkost prostředí Pr [°C]")]
        public double Pr { get; set; }

        [Description("mokrá teplota prostředí [°C]")]
        public double Tm { get; set; }

        [Description("vlhkost prostředí Rh [%]")]
        public double Rh { get; set; }

        [Description("vlhkost prostředí Ugl [%]")]
        public double Ugl { get; set; }

        [Description("spád")]
        public double Spad { get; set; }

        [Description("otáčky ventilátorů [%]")]
        public byte Otac { get; set; }

        [Description("doba trvání fáze  [hod]")]
        public double Doba { get; set; }

        [Description("Chyba při načítání")]
        public string ErrMessage { get; set; }

        /// <summary>
        /// True only when no read error was stored and every listed value lies in [0, 999); Otac,
        /// RecipeId and FazeIdx are not checked. A NaN fails, since every comparison with NaN is
        /// false.
        /// </summary>
        public bool IsValid => string.IsNullOrEmpty(this.ErrMessage) &&
                               this.Faze < MaxValue &&
                               this.Vlhk < MaxValue &&
                               this.Ts < MaxValue &&
                               this.Pr < MaxValue &&
                               this.Tm < MaxValue &&
                               this.Rh < MaxValue &&
                               this.Ugl < MaxValue &&
                               this.Spad < MaxValue &&
                               this.Doba < MaxValue && this.Faze >= MinValue &&
                               this.Vlhk >= MinValue &&
                               this.Ts >= MinValue &&
                               this.Pr >= MinValue &&
                               this.Tm >= MinValue &&
                               this.Rh >= MinValue &&
                               this.Ugl >= MinValue &&
                               this.Spad >= MinValue &&
                               this.Doba >= MinValue;

        /// <summary>
        /// New object
        /// </summary>
        public RowFaze()
        {
            // Every value starts at zero and ErrMessage stays null, so a fresh row counts as
            // valid.
            this.RecipeId = 0;
            this.Faze = 0;
            this.Vlhk = 0;
            this.Ts = 0;
            this.Pr = 0;
            this.Tm = 0;
            this.Rh = 0;
            this.Ugl = 0;
            this.Spad = 0;
            this.Otac = 0;
            this.Doba = 0;
        }

        /// <summary>
        /// Reads the fields in this fixed order: Faze as one byte, the seven floats from Vlhk to
        /// Spad, Otac as one byte, then Doba as a float. Fields not reached before a failure keep
        /// their zero defaults.
        /// </summary>
        internal RowFaze(BinaryReader binaryReader) : this()
        {
            try
            {
                // The base stream must be a FileStream, and its file name only labels the values
                // passed to getRounded. Any other stream throws at this cast, and the catch below
                // handles it before a single byte is read.
                string BinaryReaderName = ((FileStream)binaryReader.BaseStream).Name;

                //vyplnění řádku
                this.Faze = binaryReader.ReadByte();
                this.Vlhk = Utilities.getRounded(binaryReader.ReadSingle(), $"Vlhk in {BinaryReaderName}");
                this.Ts = Utilities.getRounded(binaryReader.ReadSingle(), $"Ts in {BinaryReaderName}");
                this.Pr = Utilities.getRounded(binaryReader.ReadSingle(), $"Pr in {BinaryReaderName}");
                this.Tm = Utilities.getRounded(binaryReader.ReadSingle(), $"Tm in {BinaryReaderName}");
                this.Rh = Utilities.getRounded(binaryReader.ReadSingle(), $"Rh in {BinaryReaderName}");
                this.Ugl = Utilities.getRounded(binaryReader.ReadSingle(), $"Ugl in {BinaryReaderName}");
                this.Spad = Utilities.getRounded(binaryReader.ReadSingle(), $"Spad in {BinaryReaderName}");
                this.Otac = binaryReader.ReadByte();
                this.Doba = Utilities.getRounded(binaryReader.ReadSingle(), $"Doba in {BinaryReaderName}");
            }
            catch (Exception ex)
            {
                // The exception is stored rather than rethrown, so the caller carries on and
                // learns of the failure only through IsValid.
                this.ErrMessage = ex.Message;
                log.Error(ex);
            }
        }

        /// <summary>
        /// Built once, when the class is first used, from a throwaway instance's type through the
        /// base class helper GetPropertiesDescription.
        /// </summary>
        private static readonly Dictionary<string, string> propertiesDescription = GetPropertiesDescription(new RowFaze().GetType(), true);

        internal static Dictionary<string, string> PropertiesDescription => propertiesDescription;
    }
}
