/*
 * Classifies logged process events on three levels: a broad EventGroup, a numbered EventNum and
 * the specific EventVariable that changed. Every member carries a Czech DescriptionAttribute text.
 * EventGroup and EventVariable number implicitly from zero by position, while EventNum uses
 * explicit, sparse codes, so only EventNum keeps its values if its members are reordered.
 */
using JalriVex.Common;
using System.ComponentModel;

namespace JalriVex.Enums {
	/// <summary>
	/// Eight groups valued 0 to 7. Several EventNum members repeat a group's description text:
	/// Status matches Run, Phase matches Phase, and ParameterSettins, RecipeValueChange and
	/// RegulationSettings match Parameter, Schedule and Regulation.
	/// </summary>
	public enum EventGroup {
		[Description("Provozní stav procesu")]
		Run,
		[Description("Fáze procesu")]
		Phase,
		[Description("Nastavení prostředí (klimatu v komoře)")]
		Climate,
		[Description("Nastavení pohonu")]
		Actuation,
		[Description("Nastavení sondy")]
		Probe,
		[Description("Nastavení parametru")]
		Parameter,
		[Description("Nastavení parametru nebo položky v tabulce řádu")]
		Schedule,
		[Description("Nastavení regulačního parametru")]
		Regulation
	}
	/// <summary>
	/// Codes are banded by tens: Unknown, Status and Phase take 0 to 2, TeperatureSettings to
	/// ProcessType 11 to 14, HeatingSettings to SteamingSettings 21 to 27, the probe members 41 and
	/// 42, ParameterSettins 51, and RecipeValueChange and RegulationSettings 61 and 62.
	/// </summary>
	public enum EventNum {
		[Description("Neznámý")]
		Unknown,
		[Description("Provozní stav procesu")]
		Status,
		[Description("Fáze procesu")]
		Phase,

		/// <summary>
		/// Numbers 3 to 10 are unused here; casting such an int gives an unnamed value that
		/// Enum.IsDefined rejects and ToString prints as a bare number.
		/// </summary>
		[Description("Nastavení suché teploty prostředí")]
		TeperatureSettings = 11,
		[Description("Nastavení vlhkosti prostředí")]
		MoistureSettings = 12,
		[Description("Nastavení spádu")]
		RecipeType = 13,
		[Description("Nastavení výpočtu vlhkosti řeziva ")]
		ProcessType = 14,

		[Description("Nastavení topení")]
		HeatingSettings = 21,
		[Description("Nastavení větrání")]
		VentilationSettings = 22,
		[Description("Nastavení vlhčení")]
		HumidificationSettings = 23,
		[Description("Nastavení ventilátorů")]
		FanSpeedSetting = 24,
		[Description("Nastavení reverzu")]
		ReversingSettings = 25,
		[Description("Nastavení čerpadla")]
		PumpSettings = 26,
		[Description("Nastavení paření")]
		SteamingSettings = 27,

		/// <summary>
		/// Codes jump from 27 to 41, leaving 28 to 40 unassigned.
		/// </summary>
		[Description("Vyp/zap vlhkostní sondy")]
		ProbeSettings = 41,
		[Description("Nastavení řídící teplotní sondy do dřeva")]
		TermProbeSettings = 42,


		[Description("Nastavení parametru")]
		ParameterSettins = 51,


		[Description("Nastavení parametru nebo položky v tabulce řádu")]
		RecipeValueChange = 61,

		[Description("Nastavení regulačního parametru")]
		RegulationSettings = 62
	}

	/// <summary>
	/// Eighty members valued 0 to 79 by position. Related settings are not contiguous:
	/// RateTdbDrying is 23 and RateTdbHT 24, but RateTdbHeating is 68 and RateTdbCooling 76, so
	/// inserting a member beside its relatives would shift every later value.
	/// </summary>
	public enum EventVariable {
		[Description("Neznámý")]
		Unknown,
		[Description("Sušící proces")]
		Run,
		[Description("Test (pohonů)")]
		Check,
		[Description("Změna fáze")]
		Phase,
		[Description("Změna řádku v tabulce řádu")]
		Row,


		/// <summary>
		/// Tdb (5) and Ps (6) share their description texts with StepTdb (61) and StepPs (62), so a
		/// lookup from description back to member cannot tell them apart.
		/// </summary>
		[Description("Suchá teplota prostředí")]
		Tdb,
		[Description("Vlhkost prostředí")]
		Ps,
		[Description("Spád (strmost)")]
		Dg,
		[Description("Počet vlhkostních sond pro výpočet vlhkosti řeziva")]
		Wpd,


		[Description("Poloha serva topení")]
		Heating,
		[Description("Poloha serva větrání")]
		Ventilation,
		[Description("Vlhčení")]
		Moistening,
		[Description("Ventilátory - otáčky")]
		RevSpeed,
		[Description("Ventilátory - bitově vyp/zap sekce 1-4")]
		RevSwitch,
		[Description("Reverzace (směr proudění vzduchu)")]
		Reversing,
		[Description("Vyp/zap čerpadla")]
		Pump,
		[Description("Vyp/zap paření")]
		Steaming,

		[Description("Vyp/zap měření vlhkostní sondy")]
		WpdSwitch,

		[Description("Řídící teplotní sonda pro sterilizaci")]
		Twd,
		[Description("Bitově definovaný způsob měření stavu prostředí")]
		MeasurSensor,

		[Description("Povolená odchylka vlhkosti vzduchu při sterilizaci")]
		AllowPsDeviationHT,
		[Description("Povolená odchylka vlhkosti vzduchu v egalizaci")]
		AllowPsDeviationEqual,

		[Description("Přechod do sušení")]
		TransitDrying,
		[Description("Strmost Sušení")]
		RateTdbDrying,
		[Description("Strmost Sterilizace")]
		RateTdbHT,
		[Description("Povolený pokles teploty")]
		AllowTempDecrease,
		[Description("Hystereze teploty")]
		TemperHyster,
		[Description("Perioda archivace")]
		PeriodArchiv,
		[Description("Způsob regulace otáček")]
		RegulRevol,
		[Description("Reverzování")]
		Reversion,
		[Description("Prodleva reverzu")]
		DelayRevers,
		[Description("Temperace")]
		Tempering,
		[Description("Větrání v ohřevu")]
		VentilHeating,
		[Description("Maximum serva větrání")]
		ServoVentilLimit,
		[Description("Servo větrání v Rozmrazování")]
		ServoVentilDefrost,
		[Description("Servo větrání v reverzu")]
		ServoVentilRevers,

		[Description("Zimní provoz")]
		WinterOperation,
		[Description("Otevření serva topení ve Stopu při nastaveném zimním provozu")]
		WinterHeatingValve,
		[Description("Minimální teplota topné vody")]
		MinimumTwIn,
		[Description("Omezení serva topení")]
		ServoHeatingLimit,
		[Description("Hystereze serva topení")]
		ServoHeatingHyster,
		[Description("Servo topení v reverzu")]
		ServoHeatingRevers,
		[Description("Otáčky čerpadla (Rev of pump)")]
		RevolPump,
		[Description("Sekvenční řízení topení (jen pro 2 serva zapojená paralelně)")]
		HeatSequenceControl,
		[Description("Způsob měření mokré teploty")]
		MeasurTwb,
		[Description("Plnění psychrometru")]
		PsychromFilling,
		[Description("Pauza plnění psychrometru")]
		DelayPsychrFill,

		[Description("Koeficient proudění")]
		ConvectionCoeff,
		[Description("Koeficient Ohřevu")]
		HeatingCoeff,
		[Description("Koeficient Egalizace")]
		EqualizingCoeff,
		[Description("Koeficient Zlahodnění")]
		ConditioningCoeff,
		[Description("Koeficient Ochlazování")]
		CoolingCoeff,

		[Description("Zvýšení teploty (v Sušení)")]
		TemperIncrease,
		[Description("Zvýšení teploty v Ohřevu")]
		TemperIncreasHeat,
		[Description("Zvýšení teploty v egalizaci")]
		TemperIncreasEqual,
		[Description("Konečná teplota (prostředí)")]
		FinalTdb,
		[Description("Teplota pro sterilizaci")]
		HTTemper,
		[Description("Doba trvání sterilizace")]
		HTDuration,
		[Description("Teplota pro Paření")]
		SteamTemper,
		[Description("Doba trvání Paření")]
		SteamDuration,


		/// <summary>
		/// StepWpd through CalculNewRecipe occupy values 60 to 67.
		/// </summary>
		[Description("Vlhkost řeziva")]
		StepWpd,
		[Description("Suchá teplota prostředí")]
		StepTdb,
		[Description("Vlhkost prostředí")]
		StepPs,
		[Description("Mokrá teplota prostředí")]
		StepTwb,
		[Description("Otáčky ventilátorů")]
		StepRev,
		[Description("Doba trvání fáze")]
		StepDuration,
		[Description("Vložení speciální fáze")]
		StepSpecialPhase,
		[Description("Výpočet nového řádu")]
		CalculNewRecipe,

		[Description("Strmost Ohřevu")]
		RateTdbHeating,

		[Description("Povolená odchylka vzdušné vlhkosti v Ohřevu")]
		AllowPsDeviationHeat,

		[Description("Interval vlhčení v Ohřevu")]
		IntervMoistenHeat,
		[Description("Interval vlhčení v Sušení")]
		IntervMoistenDry,
		[Description("Interval vlhčení v Egalizaci")]
		IntervMoistenEqual,

		[Description("Perioda reverzu v Ohřevu")]
		PeriodReversHeat,
		[Description("Perioda reverzu v Sušení")]
		PeriodReversDry,
		[Description("Perioda reverzu v egalizaci")]
		PeriodReversEqual,

		[Description("Strmost Ochlazování")]
		RateTdbCooling,
		[Description("Linearizace")]
		Linearization,
		[Description("Chlazení vlhčením")]
		CoolByMoisten,
		/// <summary>
		/// Last member, value 79; adding new members after it keeps every existing value unchanged.
		/// </summary>
		[Description("Přechodová vlhkost řeziva při hybridním sušícím řádu")]
		HybridSwitchWpd
	}

}
