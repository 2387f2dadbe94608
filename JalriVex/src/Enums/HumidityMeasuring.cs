/*
 * Ways of measuring humidity: Ps 0, Emc 1, Rh 2, each with a Czech label.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	public enum HumidityMeasuring {
		[Description("Vlhkost prostředí (psychometr) Ps/Pr")]
		Ps,
		[Description("Rovnovážná vlhkost dřeva EMC/Ugl")]
		Emc,
		[Description("Relativní vlhkost vzduchu RH")]
		Rh
	}
}
