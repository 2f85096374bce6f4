// Stand-in for the 3D chart SDK (a native renderer, not rebuilt here): it records what it is told,
// projects as a flat top-down view and paints only the scene colour.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CMapSDKInterop.GeoTypes;

namespace CMapSDKInterop.GeoTypes
{
	public struct POINT
	{
		public int x;
		public int y;
	}

	public struct CMPoint3D
	{
		public double dLat;
		public double dLon;
		public double dHeight;
	}

	public struct CMRotate3D
	{
		public double dRotateZ;
	}

	public struct CMScale3D
	{
		public double dScaleX;
		public double dScaleY;
		public double dScaleZ;
	}

	public struct CMSizeParam3D
	{
		public uint ulSizeInDots;
		public double dSizeInMeters;
		public uint ulMinSizeOnScreenInDots;
		public uint ulMaxSizeOnScreenInDots;
	}

	public struct CMColourPoint3D
	{
		public uint dwColour;
		public CMPoint3D tCoords;
	}
}

namespace CMapSDKInterop.CMGeo3DView
{
	public enum eCM93Geo3DViewProperties
	{
		eImageOverlayOn,
		eLandScaleFactor,
		eWaterScaleFactor,
		eLightColor,
		eSceneColor,
		eRenderLand,
		eRenderWater,
		eSeaBedPaletteOn,
		eSeaBedPaletteNormal,
		eSeaBedPaletteForce
	}

	public enum eCMGeo3DViewUserObjectType
	{
		CMGeo3DView_UserObjectType_CM3DO_SHIP,
		CMGeo3DView_UserObjectType_CM3DOLINE_TEXTARROW,
		CMGeo3DView_UserObjectType_CM3DOLINE_PIECEWISE_CLOSED
	}

	public enum eCMGeo3DViewUserObjectFlags
	{
		CMGeo3DView_UserObject_Flags_NONE,
		CMGeo3DView_UserObject_Flags_LINE_ADD_ARROW
	}

	public enum eCMGeo3DViewProjectionFlags
	{
		CMGeo3DView_ProjectionFlags_PROJECTFLAG_ONLY_INSIDE_HORIZON
	}

	public interface ICMGeo3DView
	{
		void Build3DView(uint scale, double latDeg, double lonDeg, double azimuthDeg, double camAngleDeg);
		void Redraw3DView();
		void UnInitialize();
	}

	public interface ICMGeo3DViewProperties
	{
		void SetProperty(eCM93Geo3DViewProperties prop, object value);
	}

	public interface ICMGeo3DViewProjection
	{
		void ConvertGeoToScreenCoordinates(double latDeg, double lonDeg, double heightM, out POINT p);
		void ConvertScreenToGeoCoordinates(eCMGeo3DViewProjectionFlags flags, POINT p, out double lat, out double lon, out double height);
	}

	public interface ICMGeo3DViewUserObjects
	{
		void AddUser3DObject(eCMGeo3DViewUserObjectType type, eCMGeo3DViewUserObjectFlags flags, string id, CMPoint3D position, CMRotate3D rotation, CMScale3D scale, CMSizeParam3D size, object path);
		void ShowUser3DObject(string id, int show);
		void UpdateUser3DObjectPosition(string id, CMPoint3D position, CMRotate3D rotation);
		void RemoveUser3DObject(string id);
		void AddUser3DLine(eCMGeo3DViewUserObjectType type, eCMGeo3DViewUserObjectFlags flags, string id, CMColourPoint3D[] points);
		void UpdateUser3DLine(string id, CMColourPoint3D[] points);
	}

	public class User3DObject
	{
		public eCMGeo3DViewUserObjectType Type { get; internal set; }
		public CMPoint3D Position { get; internal set; }
		public CMRotate3D Rotation { get; internal set; }
		public CMScale3D Scale { get; internal set; }
		public CMSizeParam3D Size { get; internal set; }
		public object Path { get; internal set; }
		public bool Shown { get; internal set; }
	}

	public class User3DLine
	{
		public eCMGeo3DViewUserObjectType Type { get; internal set; }
		public CMColourPoint3D[] Points { get; internal set; }
		public bool Shown { get; internal set; }
	}

	public class CMGeo3DViewControl : ICMGeo3DView, ICMGeo3DViewProperties, ICMGeo3DViewProjection, ICMGeo3DViewUserObjects
	{
		private const double MetresPerDegree = 111319.49;
		private const double DegToRad = Math.PI / 180.0;

		private IntPtr _Hwnd;
		private Dictionary<eCM93Geo3DViewProperties, object> _Properties = new Dictionary<eCM93Geo3DViewProperties, object>();
		private Dictionary<string, User3DObject> _Objects = new Dictionary<string, User3DObject>();
		private Dictionary<string, User3DLine> _Lines = new Dictionary<string, User3DLine>();

		public CMGeo3DViewControl(IntPtr hwnd)
		{
			_Hwnd = hwnd;
			IsInitialized = true;
		}

		public bool IsInitialized { get; private set; }
		public uint CameraScale { get; private set; }
		public double CameraLatDeg { get; private set; }
		public double CameraLonDeg { get; private set; }
		public double CameraAzimuthDeg { get; private set; }
		public double CameraAngleDeg { get; private set; }

		public IReadOnlyDictionary<string, User3DObject> Objects
		{
			get { return _Objects; }
		}

		public IReadOnlyDictionary<string, User3DLine> Lines
		{
			get { return _Lines; }
		}

		// null when the property was never set
		public object GetProperty(eCM93Geo3DViewProperties prop)
		{
			object value;
			_Properties.TryGetValue(prop, out value);
			return value;
		}

		public void Build3DView(uint scale, double latDeg, double lonDeg, double azimuthDeg, double camAngleDeg)
		{
			if (!IsInitialized)
				return;

			CameraScale = scale;
			CameraLatDeg = latDeg;
			CameraLonDeg = lonDeg;
			CameraAzimuthDeg = azimuthDeg;
			CameraAngleDeg = camAngleDeg;

			// A built scene is announced to the bound window with message 0x004E, posted.
			Control window = Control.FromHandle(_Hwnd);
			if (window != null)
			{
				Message m = Message.Create(_Hwnd, 0x004E, IntPtr.Zero, IntPtr.Zero);
				window.BeginInvoke(new MethodInvoker(() => window.WindowTarget.OnMessage(ref m)));
			}
		}

		public void Redraw3DView()
		{
			if (!IsInitialized)
				return;

			object color = GetProperty(eCM93Geo3DViewProperties.eSceneColor);
			using (Graphics g = Graphics.FromHwnd(_Hwnd))
			{
				g.Clear(color == null ? Color.Black : Color.FromArgb((int)color));
			}
		}

		public void UnInitialize()
		{
			IsInitialized = false;
		}

		public void SetProperty(eCM93Geo3DViewProperties prop, object value)
		{
			_Properties[prop] = value;
		}

		// Camera centre at the client-area centre, azimuth up, chart scale at 96 dots per inch.
		public void ConvertGeoToScreenCoordinates(double latDeg, double lonDeg, double heightM, out POINT p)
		{
			double north = (latDeg - CameraLatDeg) * MetresPerDegree;
			double east = (lonDeg - CameraLonDeg) * MetresPerDegree * Math.Cos(CameraLatDeg * DegToRad);
			double az = CameraAzimuthDeg * DegToRad;
			double mpp = MetresPerPixel();
			Size size = Control.FromHandle(_Hwnd).ClientSize;

			p.x = size.Width / 2 + (int)Math.Round((east * Math.Cos(az) - north * Math.Sin(az)) / mpp);
			p.y = size.Height / 2 - (int)Math.Round((north * Math.Cos(az) + east * Math.Sin(az)) / mpp);
		}

		public void ConvertScreenToGeoCoordinates(eCMGeo3DViewProjectionFlags flags, POINT p, out double lat, out double lon, out double height)
		{
			Size size = Control.FromHandle(_Hwnd).ClientSize;
			double mpp = MetresPerPixel();
			double right = (p.x - size.Width / 2) * mpp;
			double up = (size.Height / 2 - p.y) * mpp;
			double az = CameraAzimuthDeg * DegToRad;

			lat = CameraLatDeg + (up * Math.Cos(az) - right * Math.Sin(az)) / MetresPerDegree;
			lon = CameraLonDeg + (right * Math.Cos(az) + up * Math.Sin(az)) / (MetresPerDegree * Math.Cos(CameraLatDeg * DegToRad));
			height = 0.0;
		}

		private double MetresPerPixel()
		{
			return CameraScale * 0.0254 / 96.0;
		}

		public void AddUser3DObject(eCMGeo3DViewUserObjectType type, eCMGeo3DViewUserObjectFlags flags, string id, CMPoint3D position, CMRotate3D rotation, CMScale3D scale, CMSizeParam3D size, object path)
		{
			_Objects[id] = new User3DObject { Type = type, Position = position, Rotation = rotation, Scale = scale, Size = size, Path = path };
		}

		// Serves objects and lines alike; an unknown id throws KeyNotFoundException.
		public void ShowUser3DObject(string id, int show)
		{
			if (_Objects.ContainsKey(id))
				_Objects[id].Shown = show != 0;
			else
				_Lines[id].Shown = show != 0;
		}

		public void UpdateUser3DObjectPosition(string id, CMPoint3D position, CMRotate3D rotation)
		{
			User3DObject obj = _Objects[id];
			obj.Position = position;
			obj.Rotation = rotation;
		}

		public void RemoveUser3DObject(string id)
		{
			if (!_Objects.Remove(id))
				_Lines.Remove(id);
		}

		public void AddUser3DLine(eCMGeo3DViewUserObjectType type, eCMGeo3DViewUserObjectFlags flags, string id, CMColourPoint3D[] points)
		{
			_Lines[id] = new User3DLine { Type = type, Points = points };
		}

		public void UpdateUser3DLine(string id, CMColourPoint3D[] points)
		{
			_Lines[id].Points = points;
		}
	}
}
