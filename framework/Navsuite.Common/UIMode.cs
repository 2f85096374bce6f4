namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// The suite's user interface modes: navigating, or editing the chart with the keys.
	/// </summary>
	public enum UIMode
	{
		NavSuite,
		ChartEdit
	}
}
