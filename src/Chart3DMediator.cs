/*
 * Pushes canvas shapes into the 3D chart control as user objects and follows chart sync in the
 * view handler. CMap3DShapeMediator records how many control objects it created for each shape id
 * and names them the id plus an index, so Show and Remove can address them. Update adds an object
 * on the first call for an id and only updates it afterwards. Chart3DViewHandler copies centre,
 * azimuth and a clamped scale onto the canvas when syncing is on.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using CMapSDKInterop.CMGeo3DView;
using CMapSDKInterop.GeoTypes;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	public class CMap3DShapeMediator : IShapeMediator
	{
		ICMGeo3DViewUserObjects _CMap3D;
		/// <summary>
		/// Maps a shape id to the number of control objects made for it, named id0 to id(count-1);
		/// Update always records 1.
		/// </summary>
		Dictionary<string, int> _Mapping;
		
		static uint SizeInDots = Torrimex.Navsuite.Common.AppSettingsHelper.Vessel3DSizeInDots;

		/// <summary>
		/// Must run before any other member, because it creates the mapping and sets the control
		/// interface the others use.
		/// </summary>
		public void Initialize(object implementation)
		{
			_CMap3D = (ICMGeo3DViewUserObjects) implementation;
			_Mapping = new Dictionary<string, int>();
		}
		
		public void Remove(string id)
		{
			// The id must already be registered; the dictionary indexer throws
			// KeyNotFoundException for an unknown id.
			int i = _Mapping[id];
			for (int j = 0; j < i; j++) {
				_CMap3D.RemoveUser3DObject(id + j.ToString());
			}
			_Mapping.Remove(id);
		}

		public void Update(string id, IGeometry geom, IGlobeContext ctx)
		{
			string id0 = id + "0";
			
			if (geom is Mesh) 
			{
				Mesh mesh = (Mesh) geom;
				CMPoint3D tCoords = new CMPoint3D();
				tCoords.dLat =  mesh.Position.LatDeg;
				tCoords.dLon =  mesh.Position.LonDeg;
				
				CMRotate3D tRotate = new CMRotate3D();
				tRotate.dRotateZ = mesh.Bearing.InDeg;
				
				// Later calls send only position and rotation; scale and size parameters are fixed
				// when the object is first added.
				if (_Mapping.ContainsKey(id)) {
					//Redraw 
					_CMap3D.UpdateUser3DObjectPosition(id0, tCoords, tRotate);
				}
				else {
					CMScale3D tScale = new CMScale3D();
					tScale.dScaleX = tScale.dScaleY = tScale.dScaleZ = mesh.ScaleFactor;
					
					CMSizeParam3D tSizeParam = new CMSizeParam3D();
					tSizeParam.ulSizeInDots = SizeInDots;
					// The real size comes from the vessel length, while the on-screen size is kept
					// between 300 and 500 dots.
					tSizeParam.dSizeInMeters = SharedModuleManager.VesselSpecHandler.Length;
					tSizeParam.ulMinSizeOnScreenInDots = 300;
					tSizeParam.ulMaxSizeOnScreenInDots = 500;
					
					_CMap3D.AddUser3DObject(eCMGeo3DViewUserObjectType.CMGeo3DView_UserObjectType_CM3DO_SHIP, eCMGeo3DViewUserObjectFlags.CMGeo3DView_UserObject_Flags_NONE, id0, tCoords, tRotate, tScale, tSizeParam, mesh.Path);
					_CMap3D.ShowUser3DObject(id0, 1);
					_Mapping[id] = 1;
				}

			}
			else if (geom is GlobeLine) {
				CMColourPoint3D [] pts = GetLine(geom, ctx);	
				
				if (_Mapping.ContainsKey(id)) {
					//Redraw 
					_CMap3D.UpdateUser3DLine(id0, pts);
				}
				else {
					_CMap3D.AddUser3DLine(eCMGeo3DViewUserObjectType.CMGeo3DView_UserObjectType_CM3DOLINE_TEXTARROW, eCMGeo3DViewUserObjectFlags.CMGeo3DView_UserObject_Flags_LINE_ADD_ARROW, id0, pts);
					_CMap3D.ShowUser3DObject(id0, 1);
					_Mapping[id] =1;
				}
			}
			else if (geom is Polygon)
			{
				CMColourPoint3D [] pts = GetPolygon(geom, ctx);
				if (_Mapping.ContainsKey(id)) {
					_CMap3D.UpdateUser3DLine(id0, pts);
				}
				else {
					_CMap3D.AddUser3DLine(eCMGeo3DViewUserObjectType.CMGeo3DView_UserObjectType_CM3DOLINE_PIECEWISE_CLOSED, eCMGeo3DViewUserObjectFlags.CMGeo3DView_UserObject_Flags_LINE_ADD_ARROW, id0, pts);
					_CMap3D.ShowUser3DObject(id0, 1);
					_Mapping[id] =1;
				}
			}
		}

		public void Show(string id, bool visible)
		{
			if (_Mapping.ContainsKey(id)) {
				int showWhat = visible ? 1:0;
				int i = _Mapping[id];
				for (int j = 0; j < i; j++) {
					_CMap3D.ShowUser3DObject(id + j.ToString(), showWhat);
				}
			}
		}

		public void RemoveAll()
		{
			// The keys are copied into a list first because Remove deletes entries from the
			// dictionary during the loop.
			foreach (string id in new List<string>(_Mapping.Keys)) {
				Remove(id);
			}
			_Mapping.Clear();
		}
		
		CMColourPoint3D[] GetLine(IGeometry geom, IGlobeContext ctx)
		{
			Pen pen = ((IGraphicsSettings)ctx).Pen;
			
			// A null pen falls back to black; the signed ARGB value is cast to uint for the
			// control's colour field.
			int ARGB = pen==null ? System.Drawing.Color.Black.ToArgb() : pen.Color.ToArgb();
			GlobeLine gl = (GlobeLine) geom;
			
			CMColourPoint3D [] cmpts = new CMColourPoint3D[2];
			
			for (int i = 0; i < 2; i++) {
				cmpts[i].dwColour = (uint) ARGB;
				cmpts[i].tCoords.dHeight = 0.0;
			}
			cmpts[0].tCoords.dLat = gl.Position.LatAngle.InDeg;
			cmpts[0].tCoords.dLon = gl.Position.LonAngle.InDeg;
			cmpts[1].tCoords.dLat = gl.Position2.LatAngle.InDeg;
			cmpts[1].tCoords.dLon = gl.Position2.LonAngle.InDeg;

			return cmpts;
		}
		
		CMColourPoint3D[] GetPolygon(IGeometry geom, IGlobeContext ctx)
		{
			Pen pen = ((IGraphicsSettings)ctx).Pen;
			
			int ARGB = pen==null ? System.Drawing.Color.Black.ToArgb() : pen.Color.ToArgb();
			Polygon polygon = (Polygon) geom;
			GlobePoint[] gpts = polygon.GlobePoints;
			
			// Each vertex becomes two consecutive points, so the control receives one pair per
			// edge, and the last pair closes the ring back to the first vertex.
			int n = gpts.Length * 2;
			CMColourPoint3D [] cmpts = new CMColourPoint3D[n];
			
			for (int i = 0; i < n; i++) {
							
				// For three vertices, n is 6 and j runs 0,1,1,2,2,0, with the final index 3
				// wrapping to 0, giving edges 0-1, 1-2 and 2-0.
				int j = (i+1)>>1;   // i = 0 maps on to j = 0, 1, 2 are 1, 3 and 4 are 2, etc.
				if (j >= gpts.Length) // then i = 0 maps to 0!
					j = 0;
					
				GlobePoint gpt = gpts[j];
				double lat = gpt.LatAngle.InDeg;
				double lon = gpt.LonAngle.InDeg;
				
				cmpts[i].dwColour = (uint)ARGB;
				cmpts[i].tCoords.dHeight = 0.0;
				cmpts[i].tCoords.dLat = lat;
				cmpts[i].tCoords.dLon = lon;
			}
			
			return cmpts;
		}
	}
	
	
	public class Chart3DViewHandler: ViewHandler
	{	
		private Torrimex.Navsuite.SharedUI.AbstractUIMediator _UIMediator = null;

		public Chart3DViewHandler(Chart3DCanvas canvas)
			: base(canvas)
		{
			// Registers this handler with the canvas so the canvas can reach its view handler.
			canvas.SetViewHandler(this);
		}

		protected string TypeName
		{
			get { return "Chart3DViewHandler"; }
		}

		public Torrimex.Navsuite.SharedUI.AbstractUIMediator UIMediator
		{
			set { _UIMediator = value; } 
			get { return _UIMediator; }
		}
		
		[Torrimex.Navsuite.EventMediatorInterface.EventHandler(typeof(LocalSyncChartEventArgs), true)]
		public void OnSyncChart(GlobePoint center, Angle azimuth, double scale)
		{
			Chart3DCanvas canvas = (Chart3DCanvas) Canvas;
			
			if (canvas.SyncToChart) {
				canvas.Center = center;
				canvas.Azimuth = azimuth;
				// Min caps the scale at MaxZoomOut, then Max raises it to at least MaxZoomIn, so a
				// synced scale outside that range is clamped to its nearer end.
				canvas.MapScale = Math.Max(Math.Min(scale, Chart3DCanvas.MaxZoomOut), Chart3DCanvas.MaxZoomIn);
			}
		}

		protected override void DisposeManaged()
		{
			_UIMediator = null;
			base.DisposeManaged();
		}
	}
}
