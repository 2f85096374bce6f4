using System.Drawing;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// The drawing tools a context hands to the geometries it draws.
	/// </summary>
	public interface IGraphicsSettings
	{
		Pen Pen { get; }
	}
}
