/*
 * Wood species classes labelled in Czech, with the enum itself also labelled.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	/// <summary>
	/// ClassN has value N, from Class1 = 1 to Class9 = 9, because Unknown takes 0.
	/// </summary>
	[Description("Třída dřeviny")]
	public enum SpeciesClass {
		[Description("Neznámý")]
		Unknown,
		[Description("Třída 1")]
		Class1,
		[Description("Třída 2")]
		Class2,
		[Description("Třída 3")]
		Class3,
		[Description("Třída 4")]
		Class4,
		[Description("Třída 5")]
		Class5,
		[Description("Třída 6")]
		Class6,
		[Description("Třída 7")]
		Class7,
		[Description("Třída 8")]
		Class8,
		[Description("Třída 9")]
		Class9
	}
}
