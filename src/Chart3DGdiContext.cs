/*
 * Bridges canvas drawing code to the 3D chart control. GdiCMap3D converts between GlobePoint
 * positions and screen pixels through the control's projection. Boat3D is a virtual shape whose
 * geometry is a vessel mesh, kept at the current voyage position and heading. The constructor
 * casts the one geo control to both its projection and user-object interfaces.
 */
using System;
using System.Drawing;
using CMapSDKInterop.CMGeo3DView;
using CMapSDKInterop.GeoTypes;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	public class GdiCMap3D : GdiContext
	{
		ICMGeo3DViewProjection _Projection;
		ICMGeo3DViewUserObjects _Shapes;

		public GdiCMap3D (Canvas canvas, ICMGeo3DView geoControl, Graphics graphics) : base(graphics)
		{
			_Canvas = canvas;
			_Projection = (ICMGeo3DViewProjection) geoControl;
			_Shapes = (ICMGeo3DViewUserObjects) geoControl;
			_Settings = new GraphicsSettings(Curve.NoCurve, new Font("Trebuchet MS", 10f), Pens.Black, Brushes.Black, null);
		}

		/// <summary>
		/// Ground-level conversion; the overload below takes a height in metres for points above
		/// the surface.
		/// </summary>
		public override Point ToDev(GlobePoint pos)
		{
			return ToDev(pos, 0.0);
		}
		
		public Point ToDev(GlobePoint pos, double meters)
		{			
			POINT tPoint;
			// Latitude and longitude are scaled by 180/π from radians to the degrees the control
			// takes, so a latitude of π/4 becomes 45.
			_Projection.ConvertGeoToScreenCoordinates(pos.Lat * (180.0 / Math.PI), pos.Lon * (180.0 / Math.PI), meters, out tPoint);
			return new Point(tPoint.x, tPoint.y); 
		}

		public override GlobePoint ToGlobe(Point pt)
		{
			double lat;
			double lon;
			double hgt;
			POINT point = new POINT();
			point.x = pt.X;
			point.y = pt.Y;
			_Projection.ConvertScreenToGeoCoordinates(eCMGeo3DViewProjectionFlags.CMGeo3DView_ProjectionFlags_PROJECTFLAG_ONLY_INSIDE_HORIZON, point, out lat, out lon, out hgt); 
			// Dividing by 180/π turns the returned degrees back into radians for GlobePoint; the
			// height result is dropped.
			return new GlobePoint(lat / (180.0 / Math.PI), lon / (180.0 / Math.PI));
		}

		public override int LatPixels(GlobePoint pos, Distance dist)
		{
			return 0;
		}

		public override int LonPixels(GlobePoint pos, Distance dist)
		{
			return 0;
		}
	}
	
	public class Boat3D : VirtualShape
	{
		Mesh _Mesh;
		
		public Boat3D(IShapeMediator med, string id) : base(med, id)
		{
			_Mesh = new Mesh(System.IO.Path.Combine(Torrimex.Navsuite.Common.AppSettingsHelper.VesselSymbolLocation, "DefaultVessel.mesh"));
			_Mesh.ScaleFactor = Torrimex.Navsuite.Common.AppSettingsHelper.Vessel3DScaleFactor;
		}

		/// <summary>
		/// Returns the same Mesh instance each time, refreshed in place from the voyage handler's
		/// current position and heading.
		/// </summary>
		protected override IGeometry GetGeometry()
		{
			VoyageHandler vh = SharedModuleManager.VoyageHandler;
			_Mesh.Position = vh.Position;
			_Mesh.Bearing = vh.Heading;
			return _Mesh;
		}
	}
}
