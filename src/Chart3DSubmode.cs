/*
 * Lists three internal 3D chart submodes: shifting or rotating the camera, or game.
 */
using System.Reflection;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	#region Enumeration

	[Obfuscation(Feature = "renaming")]
	internal enum Chart3DSubmode
	{
		ShiftCamera,
		RotateCamera,
		Game
	}

	#endregion
}
