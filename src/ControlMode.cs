using System;
using System.Reflection;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	/// <summary>
	/// Different control modes that a given finger touch can apply
	/// </summary>
	[Flags]
    [Obfuscation(Feature="renaming")]
	public enum ControlMode
	{
		Unknown					= 0,
		VerticalExaggeration	= 0x0001,
		MapScale				= 0x0002,
		CamAngle				= 0x0004,
		RotateUpper				= 0x0008,
		RotateLower				= 0x0010,
		RotateAroundFocus		= 0x0020,
		/// <summary>
		/// Rotate combines RotateUpper and RotateLower (0x08 | 0x10 = 0x18), so a test for it
		/// matches either half.
		/// </summary>
		Rotate					= 0x0018,
	};
}
