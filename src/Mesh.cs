/*
 * Holds a model path, scale factor, position and bearing for a shape that is drawn through
 * VirtualShape rather than a globe context. As geometry it has an empty descriptor, never contains
 * a point, and throws when drawn.
 */
using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    public class Mesh : IGeometry, IPosition
    {
        GlobePoint _Pos;
        Angle      _Bearing;
        string     _Path;
        /// <summary>
        /// Zero until set; the constructor sets only the path.
        /// </summary>
        double     _ScaleFactor;

        public Mesh(string path)
        {
            _Path = path;
        }

        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        public double  ScaleFactor
        {
            get { return _ScaleFactor; }
            set { _ScaleFactor = value; }
        }

        #region IGeometry Members

        public string Descriptor
        {
            set { /* not implemented */ }
            get { return string.Empty; }
        }
            
        public void Draw(IGlobeContext g)
        {
            // Throws on every call, so no drawing path may call Draw on a Mesh directly.
            throw new ApplicationException("Mesh can only be used as IGeometry in VirtualShape");
        }

        public bool Contains(GlobePoint position)
        {
            return false;
        }

        #endregion

        #region IPosition Members

        public GlobePoint Position
        {
            set { _Pos = value; }
            get { return _Pos; }
        }

        public Angle Bearing
        {
            set { _Bearing = value; }
            get { return _Bearing; }
        }

        #endregion
    }
}
