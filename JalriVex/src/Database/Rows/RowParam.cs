/*
 * Reads one fixed-layout binary parameter record into a RowParam, whose properties each carry a
 * Description attribute giving a label. The static getRow is the only way data gets in. It starts
 * at the reader's current position and skips a 28-byte header. It then reads fields in a strict
 * order of booleans, bytes, little-endian 16-bit integers and 32-bit floats, stepping over unnamed
 * gap bytes between groups. Each float goes through getRounded with a label naming the field and
 * file, and read failures inside the try are logged instead of thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using JalriVex.Common;
using log4net;

namespace JalriVex.Database.Rows {
	public class RowParam : RoBase {

		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Each Description holds the field's label, most with a unit in brackets such as [min] or
		/// [%]. Property types follow the stored width: byte fields stay byte, 16-bit values become
		/// int, and floats are widened to double.
		/// </summary>
		[Description("topení v zimním provozu")]
		internal bool JeZimni { get; set; }
		[Description("provádí se větrání v ohřevu")]
		internal bool JeVetrOhrev { get; set; }
		[Description("provádí se reverzace")]
		internal bool JeReverz { get; set; }
		[Description("provádí se temperace")]
		internal bool JeTemper { get; set; }
		[Description("způsob měření klimatu")]
		internal byte CidlaMereni { get; set; }
		[Description("způsob regulace otáček")]
		internal byte RegulOtac { get; set; }
		[Description("prodleva reverzu [min]")]
		internal double ProdlevReverz { get; set; }
		[Description("strmost sušení [°C/hod]")]
		internal double StrmSuseni { get; set; }
		[Description("strmost sterilizace [°C/hod]")]
		internal double StrmHT { get; set; }
		[Description("povolená odchylka vzdušné vlhkosti v egalizaci [°C]")]
		internal double PovolPrEgal { get; set; }
		[Description("povolená odchylka vzdušné vlhkosti při sterilizaci [°C]")]
		internal double PovolPrHT { get; set; }
		[Description("povolený pokles teploty [°C]")]
		internal double PoklesTeplot { get; set; }
		[Description("hystereze teploty [°C]")]
		internal double HysterezeTeploty { get; set; }
		[Description("přechod do sušení [°C]")]
		internal double PrechodSuseni { get; set; }
		[Description("maximum serva, nebo frekvence větrání [%]")]
		internal double FreqencVetr { get; set; }
		[Description("perioda archivace [min]")]
		internal double PeriodArchiv { get; set; }
		[Description("otáčky čerpadla [%]")]
		internal double OtacCerp { get; set; }
		[Description("sekvenční řízení topení [%]")]
		internal byte RozhranTop { get; set; }
		[Description("doba plnění psychrometru [sek]")]
		internal int DopustPln { get; set; }
		[Description("pauza plnění psychrometru [min]")]
		internal int DopustPauz { get; set; }
		[Description("servo topení v zimním provozu [%]")]
		internal byte ZimniTop { get; set; }
		[Description("způsob měření mokré teploty")]
		internal byte MereniTm { get; set; }
		[Description("servo topení v reverzu [%]")]
		internal int ServTopRevrz { get; set; }
		[Description("servo větrání, nebo frekvence v reverzu [%]")]
		internal int ServVetrRevrz { get; set; }
		[Description("servo větrání, nebo frekvence v rozmrazování [%]")]
		internal int ServVetrRozmrz { get; set; }
		[Description("minimální teplota vstupní vody topení [°C]")]
		internal double MinTeplVstupVod { get; set; }
		[Description("omezení serva topení [%]")]
		internal byte OmezServTop { get; set; }
		[Description("hystereze serva topení [°C]")]
		internal byte HysterServTop { get; set; }

		/// <summary>
		/// Sets every property to its type's zero value. These are the values getRow leaves in
		/// place for any field it did not reach before a read failed.
		/// </summary>
		internal RowParam() {
			JeZimni = default;
			JeVetrOhrev = default;
			JeReverz = default;
			JeTemper = default;
			CidlaMereni = default;
			RegulOtac = default;
			ProdlevReverz = default;
			StrmSuseni = default;
			StrmHT = default;
			PovolPrEgal = default;
			PovolPrHT = default;
			PoklesTeplot = default;
			HysterezeTeploty = default;
			PrechodSuseni = default;
			FreqencVetr = default;
			PeriodArchiv = default;
			OtacCerp = default;
			RozhranTop = default;
			DopustPln = default;
			DopustPauz = default;
			ZimniTop = default;
			MereniTm = default;
			ServTopRevrz = default;
			ServVetrRevrz = default;
			ServVetrRozmrz = default;
			MinTeplVstupVod = default;
			OmezServTop = default;
			HysterServTop = default;
		}

		internal static RowParam getRow(BinaryReader binaryReader) {
			// The reader must sit over a FileStream, because its path labels every rounding call.
			// This cast runs before the try, so any other stream type throws InvalidCastException
			// out to the caller.
			string path = ((FileStream)binaryReader.BaseStream).Name;
			RowParam rowParam = new RowParam();
			try {
				// preskocit zahlavi tabulky
				binaryReader.BaseStream.Position += 0x1C;

				// The header skip is relative to the entry position, so the reader must start
				// exactly at the record's first byte. ReadBoolean consumes one byte per flag and
				// yields true for any nonzero value.
				rowParam.JeZimni = binaryReader.ReadBoolean();
				rowParam.JeVetrOhrev = binaryReader.ReadBoolean();
				rowParam.JeReverz = binaryReader.ReadBoolean();
				// One unnamed byte sits between the third and fourth flags. Without this skip,
				// every later field would be read one byte off.
				binaryReader.BaseStream.Position = binaryReader.BaseStream.Position + 0x01;
				rowParam.JeTemper = binaryReader.ReadBoolean();
				rowParam.CidlaMereni = binaryReader.ReadByte();
				rowParam.RegulOtac = binaryReader.ReadByte();
				// Each float is a 4-byte single passed to getRounded along with a label of field
				// name and file path. These ten consecutive floats take 40 bytes.
				rowParam.ProdlevReverz = binaryReader.ReadSingle().getRounded($"ProdlevReverz in {path}");
				rowParam.StrmSuseni = binaryReader.ReadSingle().getRounded($"StrmSuseni in {path}");
				rowParam.StrmHT = binaryReader.ReadSingle().getRounded($"StrmHT in {path}");
				rowParam.PovolPrEgal = binaryReader.ReadSingle().getRounded($"PovolPrEgal in {path}");
				rowParam.PovolPrHT = binaryReader.ReadSingle().getRounded($"PovolPrHT in {path}");
				rowParam.PoklesTeplot = binaryReader.ReadSingle().getRounded($"PoklesTeplot in {path}");
				rowParam.HysterezeTeploty = binaryReader.ReadSingle().getRounded($"HysterezeTeploty in {path}");
				rowParam.PrechodSuseni = binaryReader.ReadSingle().getRounded($"PrechodSuseni in {path}");
				rowParam.FreqencVetr = binaryReader.ReadSingle().getRounded($"FreqencVetr in {path}");
				rowParam.PeriodArchiv = binaryReader.ReadSingle().getRounded($"PeriodArchiv in {path}");
				// Gaps of 17 and then 21 bytes surround OtacCerp. Changing any width or skip
				// shifts every field after it.
				binaryReader.BaseStream.Position = binaryReader.BaseStream.Position + 0x11;
				rowParam.OtacCerp = binaryReader.ReadSingle().getRounded($"OtacCerp in {path}");
				binaryReader.BaseStream.Position = binaryReader.BaseStream.Position + 0x15;
				rowParam.RozhranTop = binaryReader.ReadByte();
				// ReadInt16 reads two bytes as a signed value, so these int properties can only
				// hold -32768 to 32767.
				rowParam.DopustPln = binaryReader.ReadInt16();
				rowParam.DopustPauz = binaryReader.ReadInt16();
				rowParam.ZimniTop = binaryReader.ReadByte();
				binaryReader.BaseStream.Position = binaryReader.BaseStream.Position + 0x02;
				rowParam.MereniTm = binaryReader.ReadByte();
				rowParam.ServTopRevrz = binaryReader.ReadInt16();
				rowParam.ServVetrRevrz = binaryReader.ReadInt16();
				rowParam.ServVetrRozmrz = binaryReader.ReadInt16();
				binaryReader.BaseStream.Position = binaryReader.BaseStream.Position + 0x02;
				rowParam.MinTeplVstupVod = binaryReader.ReadSingle().getRounded($"MinTeplVstupVod in {path}");
				rowParam.OmezServTop = binaryReader.ReadByte();
				rowParam.HysterServTop = binaryReader.ReadByte();
				// This trailing byte brings the step to 113 bytes after the header, 141 from
				// entry, leaving the stream just past the record.
				binaryReader.BaseStream.Position = binaryReader.BaseStream.Position + 0x01;
			} catch (Exception e) {
				// A read failure, such as EndOfStreamException on a short file, is only logged,
				// and the partly filled row is still returned. A zero may therefore be either a
				// stored value or an unread field.
				log.Error(e);
			}
			return rowParam;
		}
	}
}
