/*
 * Chamber models; Kad is the zero default, and the labels are upper case.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	public enum ChamberType {
		[Description("KAD")]
		Kad,
		[Description("ACC")]
		Acc,
		[Description("MAGNUM")]
		Magnum,
	}
}
