/*
 * Converts WGS84 latitude/longitude to pixel coordinates on a fixed WMTS tile grid measured in UTM
 * zone 33 metres, and converts them back. Both directions reproject with DotSpatial between the
 * two static ProjectionInfo objects, then scale by a per-zoom resolution that rez derives from the
 * ScaleDenominator table. MatrixSize gives the tile count for the same zoom indices, so valid
 * zooms are 0 to 20 and both tables must stay the same length. Points outside the fixed
 * latitude/longitude box are rejected instead of being projected.
 */
using DotSpatial.Projections;
using System;
using GMap.NET;

namespace GMap.Net.GMap.NET.Projections
{
    public class WMTSProjectionBrandenburg : PureProjection
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _MinLatitude;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _MaxLatitude;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _MinLongitude;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _MaxLongitude;
        private GSize _tileSize;

        /// <summary>
        /// Shared instance; the only state it holds is the fixed bounds and tile size set in the
        /// constructor.
        /// </summary>
        public static WMTSProjectionBrandenburg Instance = new WMTSProjectionBrandenburg();

        /// <summary>
        /// Source system in degrees; ReprojectPoints reads each point as x then y, so longitude
        /// comes before latitude in the arrays below.
        /// </summary>
        static DotSpatial.Projections.ProjectionInfo pStart = DotSpatial.Projections.ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        /// <summary>
        /// Target grid system in metres, with easting as x and northing as y; OriginX and OriginY
        /// are expressed in it.
        /// </summary>
        static DotSpatial.Projections.ProjectionInfo pEnd = DotSpatial.Projections.ProjectionInfo.FromProj4String("+proj=utm +zone=33 +ellps=GRS80 +units=m +no_defs +datum=WGS84");

        /// <summary>
        /// One entry per zoom level, indexed by zoom; rez turns each entry into metres per pixel,
        /// e.g. zoom 5 (100000) gives 28 m.
        /// </summary>
        static double[] ScaleDenominator = new double[] { 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 100000, 68247.3466832, 50000, 34123.6733416, 25000, 17061.8366708, 10000, 8530.9183354, 7000, 5000, 4265.4591677, 3000, 2132.72958385, 1500, 1000, 500 };
        /// <summary>
        /// Tile columns (Width) and rows (Height) per zoom, indexed like ScaleDenominator;
        /// GetTileMatrixMaxXY subtracts one from each.
        /// </summary>
        static GSize[] MatrixSize = new GSize[] {
new GSize(2, 2)
,new GSize(4, 4)
,new GSize(8, 7)
,new GSize(15, 14)
,new GSize(29, 27)
,new GSize(40, 36)
,new GSize(58, 53)
,new GSize(79, 72)
,new GSize(115, 105)
,new GSize(157, 143)
,new GSize(230, 209)
,new GSize(392, 356)
,new GSize(460, 417)
,new GSize(560, 508)
,new GSize(784, 711)
,new GSize(919, 833)
,new GSize(1307, 1185)
,new GSize(1838, 1666)
,new GSize(2613, 2369)
,new GSize(3919, 3553)
,new GSize(7837, 7106) };

        /// <summary>
        /// Top-left corner of the grid in target metres: pixel X grows east of OriginX and pixel Y
        /// grows south of OriginY.
        /// </summary>
        static double OriginX = 245149;
        static double OriginY = 5940137;

        public WMTSProjectionBrandenburg()
        {
            _MinLatitude = 51.2635170114;
            _MaxLatitude = 53.6094043366;
            _MinLongitude = 11.1527687958;
            _MaxLongitude = 15.3929779593;
            _tileSize = new GSize(256, 256);
        }

        public double MinLatitude
        {
            get
            { 
                return _MinLatitude;
            }
        }
        public double MaxLatitude
        {
            get
            {
                return _MaxLatitude;
            }
        }
        public double MinLongitude
        {
            get
            {
                return _MinLongitude;
            }
        }
        public double MaxLongitude
        {
            get
            {
                return _MaxLongitude;
            }
        }

        public override RectLatLng Bounds
        {
            get
            {
                return RectLatLng.FromLTRB(MinLongitude, MaxLatitude, MaxLongitude, MinLatitude);
            }
        }

        public override GSize TileSize
        {
            get
            {
                return _tileSize;
            }
        }

        public override double Axis
        {
            get
            {
                return 6378137.0;
            }
        }

        public override double Flattening
        {
            get
            {
                return 0.003352810681182319;
            }
        }

        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            GPoint returnPoint;
            // NaN or any coordinate outside the Min/Max box returns the sentinel point (-10000,
            // -10000) instead of a pixel.
            if (double.IsNaN(lat)) { returnPoint = new GPoint(-10000, -10000); return returnPoint; }
            if (double.IsNaN(lng)) { returnPoint = new GPoint(-10000, -10000); return returnPoint; }

            if (lat < MinLatitude) { returnPoint = new GPoint(-10000, -10000); return returnPoint; }
            if (lat > MaxLatitude) { returnPoint = new GPoint(-10000, -10000); return returnPoint; }
            if (lng < MinLongitude) { returnPoint = new GPoint(-10000, -10000); return returnPoint; }
            if (lng > MaxLongitude) { returnPoint = new GPoint(-10000, -10000); return returnPoint; }

            GPoint p = GPoint.Empty;

            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, MinLongitude, MaxLongitude);

            double[] xy = new double[] { lng, lat };
            double[] z = new double[] { 1 };
            // Overwrites xy in place with easting and northing; z is the height array the call
            // requires, and offset 0 with count 1 converts the single point.
            DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);

            double rez = this.rez(zoom);

            // Offset from the origin divided by metres per pixel and floored, e.g. at zoom 5 (rez
            // 28) an easting of OriginX + 2800 gives X = 100; checked throws OverflowException if
            // the result does not fit in a long.
            p.X = checked((long)Math.Floor(((xy[0] - OriginX) / rez)));
            // Origin minus northing, because pixel rows count downward while northing grows
            // northward.
            p.Y = checked((long)Math.Floor(((OriginY - xy[1]) / rez)));

            returnPoint = p;
            return returnPoint;
        }

        /// <summary>
        /// Inverse of FromLatLngToPixel: the pixel is scaled back to metres from the origin,
        /// reprojected to longitude/latitude in place and clamped to the bounds, so positions off
        /// the grid come back pinned to the nearest edge. Only whole pixels are passed in, so a
        /// round trip returns the pixel's top-left corner.
        /// </summary>
        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            PointLatLng p = PointLatLng.Empty;
            double rez = this.rez(zoom);

            double[] xy = new double[] { x * rez + OriginX, OriginY - y * rez };
            double[] z = new double[] { 1 };

            DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);

            try
            {
                p.Lat = Clip(xy[1], MinLatitude, MaxLatitude);
                p.Lng = Clip(xy[0], MinLongitude, MaxLongitude);
            }
            catch (Exception ex)
            {

            }

            return p;
        }

        /// <summary>
        /// Depends only on zoom; every latitude gets the value from rez.
        /// </summary>
        public override double GetGroundResolution(int zoom, double latitude)
        {
            return this.rez(zoom);
        }

        /// <summary>
        /// Turns a scale denominator into metres per pixel: multiplying by 2.54 and dividing by
        /// 9071.42857142857 equals multiplying by 0.00028, so 1000 at zoom 19 gives 0.28 m. A zoom
        /// outside 0..20 throws IndexOutOfRangeException.
        /// </summary>
        private double rez(int zoom)
        {
            double rez = ScaleDenominator[zoom] * 2.54;
            rez /= 9071.42857142857;

            return rez;
        }
        /// <summary>
        /// The grid starts at tile (0, 0) at every zoom.
        /// </summary>
        public override GSize GetTileMatrixMinXY(int zoom)
        {
            var ret = new GSize(0, 0);
            return ret;
        }
        /// <summary>
        /// Returns the highest valid tile index, e.g. zoom 2 with 8 x 7 tiles gives (7, 6).
        /// </summary>
        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            var size = MatrixSize[zoom];
            size.Width -= 1;
            size.Height -= 1;
            return size;
        }
    }
}
