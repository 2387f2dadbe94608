/*
 * Alarm codes and alarm lifecycle events, each member labelled with a Czech display text through
 * DescriptionAttribute. Values are implicit, so members number from zero in declaration order, and
 * reordering them renumbers them.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	/// <summary>
	/// Thirty-two members valued 0 to 31, laid out in four blank-line-separated groups of eight.
	/// Reserve names sit one above their value: Reserve19 is 18 and Reserve32 is 31.
	/// </summary>
	public enum Alarm {
		[Description("Výpadek napájení")]
		PowerFailure,
		[Description("Extrémně suché klima v ohřevu")]
		ExtremlyDryDuringHeating,
		[Description("Chyba čidla prostředí")]
		SensorError,
		[Description("Chyba psychrometru")]
		PsychometerError,
		[Description("Chyba měření vlhkosti řeziva")]
		MoistureMeasuringError,
		[Description("Příliš vysoké Ts")]
		VeryHighTdb,
		[Description("Extrémně suché klima")]
		ExtremlyDryClimate,
		[Description("Jistič servopohonů")]
		ServomotorCircuitBreakerFailure,

		[Description("Porucha ventilátoru 1")]
		FanFailure1,
		[Description("Porucha ventilátoru 2")]
		FanFailure2,
		[Description("Porucha ventilátoru 3")]
		FanFailure3,
		[Description("Porucha ventilátoru 4")]
		FanFailure4,
		[Description("Porucha měniče")]
		ConverterFailure,
		[Description("Porucha čerpadla")]
		PumpFailure,
		[Description("Vysokotlaké vlhčení")]
		HighPressureFault,
		[Description("Dveře otevřeny")]
		DoorOpen,

		[Description("Porucha serva topení")]
		ServoHeatingFailure,
		[Description("Porucha serva větrání")]
		ServoVentilatingFailure,
		[Description("Rezerva 19")]
		Reserve19,
		[Description("Rezerva 20")]
		Reserve20,
		/// <summary>
		/// ModbusAI through ModbusPump take values 20 to 23.
		/// </summary>
		[Description("Modbus AI")]
		ModbusAI,
		[Description("Modbus Ultraheat")]
		ModbusUltraheat,
		[Description("Modbus Fc")]
		ModbusFc,
		[Description("Modbus čerpadlo")]
		ModbusPump,

		[Description("Rezerva 25")]
		Reserve25,
		[Description("Rezerva 26")]
		Reserve26,
		[Description("Rezerva 27")]
		Reserve27,
		[Description("Rezerva 28")]
		Reserve28,
		[Description("Rezerva 29")]
		Reserve29,
		[Description("Rezerva 30")]
		Reserve30,
		[Description("Rezerva 31")]
		Reserve31,
		[Description("Rezerva 32")]
		Reserve32
	}

	/// <summary>
	/// ManualConfirm is 0, Create 1 and Extiction 2, so default(AlarmEvent) is ManualConfirm.
	/// </summary>
	public enum AlarmEvent {
		[Description("Manuální potvrzení")]
		ManualConfirm,
		[Description("Vznik alarmu")]
		Create,
		[Description("Samovolný zánik")]
		Extiction
	}
}
