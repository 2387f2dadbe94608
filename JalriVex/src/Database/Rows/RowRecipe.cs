/*
 * Decodes one recipe record from a binary file into flat properties plus an array of RowFaze
 * phases, and reports whether every checked value falls in the allowed range. getRow reads a fixed
 * header and skips unused gaps by moving the stream position. It then reads one 34-byte phase per
 * count byte, a tail block and a further 484-byte gap, and takes every remaining printable byte of
 * the stream as the name. Errors are caught and stored in ErrMessage instead of being thrown.
 * IsValid folds in each phase's validity, so one bad phase marks the whole recipe invalid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using JalriVex.Common;
using log4net;

namespace JalriVex.Database.Rows
{
    public class RowRecipe : RoBase
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //definice zrofrmálů pro čtení na předělané reálné hodnoty ************
        private const double MaxValue = 999; //min a max hodnota je nastavena napevno a jde je číst. může se časem. později změnit
        /// <summary>
        /// Together with MaxValue above, this gives the range IsValid enforces, [0, 999), which is
        /// the same as in RowFaze.
        /// </summary>
        private const double MinValue = 0;

        [Description("ID dřeviny")]
        public int Drevina { get; set; }

        [Description("tloušťka řeziva [mm]")]
        public int Tloustka { get; set; }

        [Description("počáteční vlhkost řeziva [%]")]
        public byte PocVlhkost { get; set; }

        [Description("konečná (požadovaná) vlhkost řeziva [%]")]
        public byte KonVlhkost { get; set; }

        [Description("řád je tzv. vlastní")]
        public bool JeVlastni { get; set; }

        [Description("řád obsahuje fáze Sušení")]
        public bool JeSuseni { get; set; }

        [Description("řád obsahuje fázi Sterilizace")]
        public bool JeHT { get; set; }

        [Description("fáze Sterilizace je zařazena před fázemi Sušení")]
        public bool JeHTPredSus { get; set; }

        [Description("řád obsahuje fázi Paření")]
        public bool JePareni { get; set; }

        [Description("fáze Paření je zařazena před fázemi Sušení")]
        public bool JeParPredSus { get; set; }

        [Description("řád je vlhkostní")]
        public bool JeVlhkostni { get; set; }

        [Description("řád je časový")]
        public bool JeCasovy { get; set; }

        [Description("řád obsahuje fázi Rozmrazování")]
        public bool JeRozmraz { get; set; }

        [Description("řád obsahuje fázi Prohřevu ")]
        public bool JeProhrev { get; set; }

        [Description("řád obsahuje fázi Egalizace")]
        public bool JeEgaliz { get; set; }

        [Description("řád obsahuje fázi Zlahodnění [ANO=nikdy, NE=automat]")]
        public bool JeZlahod { get; set; }

        [Description("řád obsahuje fázi Ochlazování")]
        public bool JakOchlaz { get; set; }

        [Description("počet fází Sušení")]
        public int FaziSuseni { get; set; }

        [Description("typ řádu")]
        public byte TypRadu { get; set; }

        [Description("strmost Ochlazování [°C/hod]")]
        public double StrmOchlaz { get; set; }

        [Description("strmost Ohřevu [°C/hod]")]
        public double StrmOhrev { get; set; }

        [Description("povolená odchylka vzdušné vlhkosti v Ohřevu [°C]")]
        public double PovolPrOhrev { get; set; }

        [Description("interval vlhčení v Sušení [%]")]
        public double IntervVlhcSus { get; set; }

        [Description("perioda reverzu v Sušení [hod]")]
        public double DobaReverzSus { get; set; }

        [Description("koeficient proudění")]
        public double KoefProud { get; set; }

        [Description("koeficient Ohřevu")]
        public double KoefOhrev { get; set; }

        [Description("koeficient Egalizace")]
        public double KoefEgaliz { get; set; }

        [Description("koeficient Zlahodnění")]
        public double KoefZlahod { get; set; }

        [Description("koeficient Ochlazování")]
        public double KoefOchlaz { get; set; }

        [Description("konečná teplota (prostředí) [°C]")]
        public double KonecnaTs { get; set; }

        [Description("zvýšení teploty (v Sušení) [°C]")]
        public double ZvysTeplot { get; set; }

        [Description("zvýšení teploty v egalizaci [°C]")]
        public double ZvysTeplEgal { get; set; }

        [Description("přechodová vlhkost řeziva při hybridním sušícím řádu [%]")]
        public double PrechodWpd { get; set; }

        [Description("teplota pro sterilizaci [°C]")]
        public double TeplotaHT { get; set; }

        [Description("doba trvání sterilizace [hod]")]
        public double DobaHT { get; set; }

        [Description("teplota pro Paření [°C]")]
        public double TeplotaPar { get; set; }

        [Description("doba trvání Paření [hod]")]
        public double DobaPar { get; set; }

        [Description("celkový počet fází řádu (řádků v tabulce řádu)")]
        public byte PocetFazi { get; set; }

        /// <summary>
        /// Phases in file order. The array stays null until getRow reaches the phase count, and
        /// after that it holds exactly PocetFazi entries.
        /// </summary>
        public RowFaze[] Faze { get; set; }

        [Description("zvýšení teploty v Ohřevu [°C]")]
        public double ZvysTeplOhrev { get; set; }

        [Description("provádí se linearizace")]
        public bool JeLineariz { get; set; }

        [Description("provádí se chlazení vlhčením")]
        public bool JeChlazVlhc { get; set; }

        [Description("interval vlhčení v Ohřevu [%]")]
        public double IntervVlhcOhr { get; set; }

        [Description("interval vlhčení v egalizaci [%]")]
        public double IntervVlhcEgal { get; set; }

        [Description("perioda reverzu v Ohřevu [hod]")]
        public double DobaReverzOhr { get; set; }

        [Description("perioda reverzu v egalizaci [hod]")]
        public double DobaReverzEgal { get; set; }

        [Description("uživatelský název řádu")]
        public string NazevRadu { get; set; }

        [Description("Chyba při načítání")]
        public string ErrMessage { get; set; }

        /// <summary>
        /// Starts from the recipe's own checks: ErrMessage must be empty and every listed value
        /// must lie in [0, 999). It then ANDs in each phase's IsValid. Drevina, Tloustka, the
        /// flags, PocetFazi and the tail values read after the phases are not range-checked.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool ret = string.IsNullOrEmpty(this.ErrMessage) &&
                       this.PocVlhkost < MaxValue &&
                       this.PocVlhkost >= MinValue &&
                       this.KonVlhkost < MaxValue &&
                       this.KonVlhkost >= MinValue &&
                       this.FaziSuseni < MaxValue &&
                       this.FaziSuseni >= MinValue &&
                       this.TypRadu < MaxValue &&
                       this.TypRadu >= MinValue &&
                       this.StrmOchlaz < MaxValue &&
                       this.StrmOchlaz >= MinValue &&
                       this.StrmOhrev < MaxValue &&
                       this.StrmOhrev >= MinValue &&
                       this.PovolPrOhrev < MaxValue &&
                       this.PovolPrOhrev >= MinValue &&
                       this.IntervVlhcSus < MaxValue &&
                       this.IntervVlhcSus >= MinValue &&
                       this.DobaReverzSus < MaxValue &&
                       this.DobaReverzSus >= MinValue &&
                       this.KoefProud < MaxValue &&
                       this.KoefProud >= MinValue &&
                       this.KoefOhrev < MaxValue &&
                       this.KoefOhrev >= MinValue &&
                       this.KoefEgaliz < MaxValue &&
                       this.KoefEgaliz >= MinValue &&
                       this.KoefZlahod < MaxValue &&
                       this.KoefZlahod >= MinValue &&
                       this.KoefOchlaz < MaxValue &&
                       this.KoefOchlaz >= MinValue &&
                       this.KonecnaTs < MaxValue &&
                       this.KonecnaTs >= MinValue &&
                       this.ZvysTeplot < MaxValue &&
                       this.ZvysTeplot >= MinValue &&
                       this.ZvysTeplEgal < MaxValue &&
                       this.ZvysTeplEgal >= MinValue &&
                       this.PrechodWpd < MaxValue &&
                       this.PrechodWpd >= MinValue &&
                       this.TeplotaHT < MaxValue &&
                       this.TeplotaHT >= MinValue &&
                       this.DobaHT < MaxValue &&
                       this.DobaHT >= MinValue &&
                       this.TeplotaPar < MaxValue &&
                       this.TeplotaPar >= MinValue &&
                       this.DobaPar < MaxValue &&
                       this.DobaPar >= MinValue;

                // Faze stays null when a read fails before the phase count, and in that case
                // ErrMessage already makes the result false. An empty array adds no checks.
                if (this.Faze != null)
                {
                    foreach (var row in this.Faze)
                    {
                        // The loop keeps going after the first invalid phase, but the result stays
                        // false.
                        ret = ret && row.IsValid;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Zero, false and null defaults with ErrMessage null, so a recipe that was never filled
        /// counts as valid.
        /// </summary>
        internal RowRecipe()
        {
            this.Drevina = 0;
            this.Tloustka = 0;
            this.PocVlhkost = 0;
            this.KonVlhkost = 0;
            this.JeVlastni = false;
            this.JeSuseni = false;
            this.JeHT = false;
            this.JeHTPredSus = false;
            this.JePareni = false;
            this.JeParPredSus = false;
            this.JeVlhkostni = false;
            this.JeCasovy = false;
            this.JeRozmraz = false;
            this.JeProhrev = false;
            this.JeEgaliz = false;
            this.JeZlahod = false;
            this.JakOchlaz = false;
            this.FaziSuseni = 0;
            this.TypRadu = 0;
            this.StrmOchlaz = 0;
            this.StrmOhrev = 0;
            this.PovolPrOhrev = 0;
            this.IntervVlhcSus = 0;
            this.DobaReverzSus = 0;
            this.KoefProud = 0;
            this.KoefOhrev = 0;
            this.KoefEgaliz = 0;
            this.KoefZlahod = 0;
            this.KoefOchlaz = 0;
            this.KonecnaTs = 0;
            this.ZvysTeplot = 0;
            this.ZvysTeplEgal = 0;
            this.PrechodWpd = 0;
            this.TeplotaHT = 0;
            this.DobaHT = 0;
            this.TeplotaPar = 0;
            this.DobaPar = 0;
            this.PocetFazi = 0;
            this.Faze = null;
            this.ZvysTeplOhrev = 0;
            this.JeLineariz = false;
            this.JeChlazVlhc = false;
            this.IntervVlhcOhr = 0;
            this.IntervVlhcEgal = 0;
            this.DobaReverzOhr = 0;
            this.DobaReverzEgal = 0;
            this.NazevRadu = null;
        }

        /// <summary>
        /// Reads one recipe from the reader's current position. Offsets from that start: the header
        /// ends at 74, then two bytes are skipped, PrechodWpd sits at 76, ten more bytes are
        /// skipped, TeplotaHT to DobaPar span 90 to 105, and the phase count is at 106. With three
        /// phases, the phases span 107 to 208, the 22-byte tail ends at 231, and after the 484-byte
        /// gap the name starts at 715.
        /// </summary>
        internal static RowRecipe getRow(BinaryReader binaryReader)
        {
            // This line is outside the try, so a reader whose base stream is not a FileStream
            // throws to the caller instead of setting ErrMessage.
            string BinaryReaderName = ((FileStream)binaryReader.BaseStream).Name;
            RowRecipe ret = new RowRecipe();

            try
            {
                //načteme vstupní údaje pro 1 řezivo
                ret.Drevina = binaryReader.ReadInt16();
                // Like Drevina above, this is read as a signed 16-bit value and widened to int, so
                // raw 0xFFFF becomes -1.
                ret.Tloustka = binaryReader.ReadInt16();
                ret.PocVlhkost = binaryReader.ReadByte();
                ret.KonVlhkost = binaryReader.ReadByte();
                // Each flag takes one byte, and ReadBoolean treats any non-zero byte as true.
                ret.JeVlastni = binaryReader.ReadBoolean();
                ret.JeSuseni = binaryReader.ReadBoolean();
                ret.JeHT = binaryReader.ReadBoolean();
                ret.JeHTPredSus = binaryReader.ReadBoolean();
                ret.JePareni = binaryReader.ReadBoolean();
                ret.JeParPredSus = binaryReader.ReadBoolean();
                ret.JeVlhkostni = binaryReader.ReadBoolean();
                ret.JeCasovy = binaryReader.ReadBoolean();
                ret.JeRozmraz = binaryReader.ReadBoolean();
                ret.JeProhrev = binaryReader.ReadBoolean();
                ret.JeEgaliz = binaryReader.ReadBoolean();
                ret.JeZlahod = binaryReader.ReadBoolean();
                ret.JakOchlaz = binaryReader.ReadBoolean();
                // Read as Int16 and only range-checked in IsValid; nothing here compares it with
                // PocetFazi.
                ret.FaziSuseni = binaryReader.ReadInt16();
                ret.TypRadu = binaryReader.ReadByte();
                // From here on, each float passes through Utilities.getRounded with a label naming
                // the field and the file.
                ret.StrmOchlaz = Utilities.getRounded(binaryReader.ReadSingle(), $"StrmOchlaz in {BinaryReaderName}");
                ret.StrmOhrev = Utilities.getRounded(binaryReader.ReadSingle(), $"StrmOhrev in {BinaryReaderName}");
                ret.PovolPrOhrev = Utilities.getRounded(binaryReader.ReadSingle(), $"PovolPrOhrev in {BinaryReaderName}");
                ret.IntervVlhcSus = Utilities.getRounded(binaryReader.ReadSingle(), $"IntervVlhcSus in {BinaryReaderName}");
                ret.DobaReverzSus = Utilities.getRounded(binaryReader.ReadSingle(), $"DobaReverzSus in {BinaryReaderName}");
                ret.KoefProud = Utilities.getRounded(binaryReader.ReadSingle(), $"KoefProud in {BinaryReaderName}");
                ret.KoefOhrev = Utilities.getRounded(binaryReader.ReadSingle(), $"KoefOhrev in {BinaryReaderName}");
                ret.KoefEgaliz = Utilities.getRounded(binaryReader.ReadSingle(), $"KoefEgaliz in {BinaryReaderName}");
                ret.KoefZlahod = Utilities.getRounded(binaryReader.ReadSingle(), $"KoefZlahod in {BinaryReaderName}");
                ret.KoefOchlaz = Utilities.getRounded(binaryReader.ReadSingle(), $"KoefOchlaz in {BinaryReaderName}");
                ret.KonecnaTs = Utilities.getRounded(binaryReader.ReadSingle(), $"KonecnaTs in {BinaryReaderName}");
                ret.ZvysTeplot = Utilities.getRounded(binaryReader.ReadSingle(), $"ZvysTeplot in {BinaryReaderName}");
                ret.ZvysTeplEgal = Utilities.getRounded(binaryReader.ReadSingle(), $"ZvysTeplEgal in {BinaryReaderName}");
                // Two bytes between ZvysTeplEgal and PrechodWpd are not read, and moving the
                // position keeps the following fields at their offsets.
                binaryReader.BaseStream.Position += 2;
                ret.PrechodWpd = Utilities.getRounded(binaryReader.ReadSingle(), $"PrechodWpd in {BinaryReaderName}");
                // Ten more unread bytes come before TeplotaHT.
                binaryReader.BaseStream.Position += 10;
                ret.TeplotaHT = Utilities.getRounded(binaryReader.ReadSingle(), $"TeplotaHT in {BinaryReaderName}");
                ret.DobaHT = Utilities.getRounded(binaryReader.ReadSingle(), $"DobaHT in {BinaryReaderName}");
                ret.TeplotaPar = Utilities.getRounded(binaryReader.ReadSingle(), $"TeplotaPar in {BinaryReaderName}");
                ret.DobaPar = Utilities.getRounded(binaryReader.ReadSingle(), $"DobaPar in {BinaryReaderName}");
                // The phase count is one byte, so a recipe holds 0 to 255 phases, and the array is
                // sized exactly to it.
                ret.PocetFazi = binaryReader.ReadByte();
                ret.Faze = new RowFaze[ret.PocetFazi];

                for (int i = 0; i < ret.PocetFazi; i++)
                {
                    // Each phase consumes 34 bytes. A phase that fails stores its own error, and
                    // the loop goes on to build the next one from wherever the stream stopped.
                    ret.Faze[i] = new RowFaze(binaryReader);
                }

                // Tail block after the phases: one float, two flags and four floats, 22 bytes in
                // all.
                ret.ZvysTeplOhrev = Utilities.getRounded(binaryReader.ReadSingle(), $"ZvysTeplOhrev in {BinaryReaderName}");
                ret.JeLineariz = binaryReader.ReadBoolean();
                ret.JeChlazVlhc = binaryReader.ReadBoolean();
                ret.IntervVlhcOhr = Utilities.getRounded(binaryReader.ReadSingle(), $"IntervVlhcOhr in {BinaryReaderName}");
                ret.IntervVlhcEgal = Utilities.getRounded(binaryReader.ReadSingle(), $"IntervVlhcEgal in {BinaryReaderName}");
                ret.DobaReverzOhr = Utilities.getRounded(binaryReader.ReadSingle(), $"DobaReverzOhr in {BinaryReaderName}");
                ret.DobaReverzEgal = Utilities.getRounded(binaryReader.ReadSingle(), $"DobaReverzEgal in {BinaryReaderName}");
                // Skips a 484-byte block that is not decoded, and the name begins right after it.
                binaryReader.BaseStream.Position += 484;
                StringBuilder chrbuf = new StringBuilder();
                bool loopBreaker = false;

                // Treats every remaining byte up to the end of the stream as name data, so the
                // name is the last thing read and the reader finishes at the end of the stream.
                while (!loopBreaker && binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    try
                    {
                        byte chr = binaryReader.ReadByte();

                        // Keeps only printable ASCII, 32 to 126, and drops zero padding and other
                        // control or high bytes. For example, the bytes 'A', 'B', 0, 0, ' ' yield
                        // "AB " before trimming.
                        if (chr >= 32 && chr < 127)
                        {
                            chrbuf.Append(Convert.ToChar(chr));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A read error inside the name loop adds a trailing '?' and stops the
                        // loop. It does not set ErrMessage, so IsValid is unaffected.
                        chrbuf.Append('?');
                        log.Error(ex);
                        loopBreaker = true;
                    }
                }

                // Trim removes leading and trailing spaces. With no printable bytes, the name is
                // an empty string rather than null.
                ret.NazevRadu = chrbuf.ToString().Trim();
            }
            catch (Exception ex)
            {
                // A file that ends early or cannot be read leaves its message, so IsValid is
                // false.
                ret.ErrMessage = ex.Message;
                log.Error(ex);
            }

            return ret;
        }

        /// <summary>
        /// Computed once, when the class is first used, through the base helper on a throwaway
        /// instance.
        /// </summary>
        private static Dictionary<string, string> propertiesDescription = GetPropertiesDescription(new RowRecipe().GetType(), true);

        internal static Dictionary<string, string> PropertiesDescription  => propertiesDescription;
    }
}
