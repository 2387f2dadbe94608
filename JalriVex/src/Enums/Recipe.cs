/*
 * RecipeType and TypRadu share one numeric layout, Unknown 0 to Hard 3, though TypRadu.Unknown has
 * no label; YesNo maps No to 0 and Yes to 1.
 */
using System.ComponentModel;

namespace JalriVex.Enums {
	public enum RecipeType {
		[Description("Neznámý")]
		Unknown,
		[Description("Měkký")]
		Soft,
		[Description("Normální")]
		Standard,
		[Description("Tvrdý")]
		Hard
	}

	public enum TypRadu {
		Unknown,
		[Description("měkký")]
		Soft,
		[Description("normální")]
		Normal,
		[Description("tvrdý")]
		Hard
	}

	public enum YesNo {
		[Description("Ne")]
		No,
		[Description("Ano")]
		Yes
	}
}
