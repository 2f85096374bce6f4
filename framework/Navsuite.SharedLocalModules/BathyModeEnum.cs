namespace Torrimex.Navsuite.SharedLocalModules
{
	/// <summary>
	/// Bathymetry display modes. The canvas and the controller name the same four modes
	/// differently; each pair has one value.
	/// </summary>
	public enum BathyModeEnum
	{
		BathyOff = 0,
		BlackAndWhitePrint = 1,
		Striped = 2,
		Realistic = 3,

		Off = BathyOff,
		No_Lines = BlackAndWhitePrint,
		With_Lines = Striped,
		Smooth = Realistic
	}
}
