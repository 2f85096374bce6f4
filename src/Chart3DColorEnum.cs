/*
 * Lists five named drawing colours for 3D chart elements, such as depth and heading lines.
 */
using System.Reflection;
using System.Drawing;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	#region Enumeration

	[Obfuscation(Feature = "renaming")]
	public enum Chart3DColorEnum
	{
		PanZoneFill,
		PredictorLine,
		Predictor5MinMark,
		HeadingArrow,
		DepthLine,
	}

	#endregion
}
