/*
 * Humidification kinds with Czech labels; Standard is the zero default.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	public enum HumidificationType {
		[Description("Standard")]
		Standard,
		[Description("Tlakové")]
		Pressure,
		[Description("Tlakové s ohřevem")]
		PressureWithHeating
	}
}
