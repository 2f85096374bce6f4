using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SharedLocalModules
{
	/// <summary>
	/// A chart view's scale, centre and azimuth, handed between the 2D and the 3D chart.
	/// </summary>
	public class ViewportState
	{
		public readonly uint Scale;
		public readonly GlobePoint Center;
		public readonly Angle Azimuth;

		public ViewportState(uint scale, GlobePoint center, Angle azimuth)
		{
			Scale = scale;
			Center = center;
			Azimuth = azimuth;
		}
	}

	/// <summary>
	/// Published when the 2D chart moves, for the 3D view to follow it while synchronised.
	/// </summary>
	public class LocalSyncChartEventArgs : EventArgs
	{
		public GlobePoint Center { get; private set; }
		public Angle Azimuth { get; private set; }
		public double Scale { get; private set; }

		public LocalSyncChartEventArgs(GlobePoint center, Angle azimuth, double scale)
		{
			Center = center;
			Azimuth = azimuth;
			Scale = scale;
		}
	}
}
