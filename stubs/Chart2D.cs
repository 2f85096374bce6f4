// Stand-in for the suite's 2D chart (a separate application, not rebuilt here): one 2D chart canvas
// whose view starts from the Chart2D* appSettings and can be moved onto the vessel; each move is
// published as the 2D chart publishes it. Compiled into the program, since it needs the framework.
using System;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Interfaces;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.SharedLocalModules;

namespace Chart2DStandIn
{
	public class Chart2D : IMapCanvas
	{
		public Chart2D()
		{
			MapScale = AppSettingsHelper.Number("Chart2DScale");
			Center = new GlobePoint(AppSettingsHelper.Number("Chart2DLatitude") * Math.PI / 180, AppSettingsHelper.Number("Chart2DLongitude") * Math.PI / 180);
			Azimuth = Angle.Deg(AppSettingsHelper.Number("Chart2DAzimuth"));
		}

		public double MapScale { get; private set; }
		public Angle Azimuth { get; private set; }
		public GlobePoint Center { get; private set; }

		// Centres the view on the vessel with its heading as the azimuth, at the same scale.
		public void MoveOntoVessel()
		{
			Center = SharedModuleManager.VoyageHandler.Position;
			Azimuth = SharedModuleManager.VoyageHandler.Heading;
			EventMediatorFacade.Publish(new LocalSyncChartEventArgs(Center, Azimuth, MapScale));
		}
	}
}
