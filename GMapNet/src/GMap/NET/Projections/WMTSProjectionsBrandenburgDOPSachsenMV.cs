/*
 * Converts between WGS84 latitude/longitude and pixel positions on four fixed WMTS tile grids, one
 * PureProjection subclass per grid, each exposed through a static Instance. Going to pixels, a
 * coordinate inside the class's lat/lng box is reprojected with DotSpatial into a metric projected
 * system (UTM zone 33, or a transverse Mercator on the Potsdam datum). Its offset from the grid's
 * top-left origin is then divided by the zoom's metres-per-pixel. Going back runs the same
 * arithmetic in reverse and clamps the result to the box. The zoom level indexes static per-zoom
 * tables of scale denominators and tile counts, so every zoom passed in must lie inside the table
 * it indexes.
 */
using System;
using System.Diagnostics;
using GMap.NET;
using DotSpatial.Projections;
using GMap.Net.GMap.NET.Projections;

namespace GMap.Net.GMap.NET.Projections
{
    /// <summary>
    /// Grid in UTM zone 33 with 21 zoom levels (0 to 20) and non-square tile matrices; its scale
    /// list mixes halving steps with round denominators such as 100000 and 50000.
    /// </summary>
    public class WMTSProjectionBrandenburgDOP : PureProjection
    {
        /// <summary>
        /// Southern edge in degrees. This and the three bounds below are set only by the
        /// constructor and read back through the public properties, which Bounds and both
        /// conversions use.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLongitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLongitude;

        private GSize _tileSize;

        /// <summary>
        /// Static initializers run in textual order, so this runs before pStart, pEnd and the
        /// tables below are assigned; the constructor must not touch those statics or it would see
        /// null.
        /// </summary>
        public static WMTSProjectionBrandenburgDOP Instance = new WMTSProjectionBrandenburgDOP();

        /// <summary>
        /// Source system: geographic WGS84, with coordinates ordered longitude first, matching how
        /// the xy arrays below are built.
        /// </summary>
        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        /// <summary>
        /// Target system: UTM zone 33 in metres on GRS80; its eastings and northings are measured
        /// against OriginX and OriginY.
        /// </summary>
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=utm +zone=33 +ellps=GRS80 +units=m +no_defs +datum=WGS84");
        /// <summary>
        /// One scale denominator per zoom, with index equal to zoom; rez turns each into metres per
        /// pixel, e.g. index 5 gives 100000 × 0.00028 = 28 m.
        /// </summary>
        private static double[] ScaleDenominator = new double[] { 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 100000, 68247.3466832, 50000, 34123.6733416, 25000, 17061.8366708, 10000, 8530.9183354, 7000, 5000, 4265.4591677, 3000, 2132.72958385, 1500, 1000, 500 };
        /// <summary>
        /// Tile counts (columns, rows) per zoom, parallel to ScaleDenominator; GetTileMatrixMaxXY
        /// turns them into last tile indices.
        /// </summary>
        private static GSize[] MatrixSize = new GSize[] { new GSize(2, 2), new GSize(4, 4), new GSize(7, 7), new GSize(13, 14), new GSize(25, 27), new GSize(34, 36), new GSize(50, 53), new GSize(68, 72), new GSize(100, 105), new GSize(136, 143), new GSize(200, 209), new GSize(340, 356), new GSize(399, 417), new GSize(486, 508), new GSize(680, 711), new GSize(797, 833), new GSize(1133, 1185), new GSize(1594, 1666), new GSize(2266, 2369), new GSize(3399, 3553), new GSize(6798, 7106) };
        /// <summary>
        /// Projected easting and northing of the grid's top-left corner: pixel (0,0) sits here, X
        /// grows east and Y grows south.
        /// </summary>
        private static double OriginX = 245149.0;
        private static double OriginY = 5940137.0;

        public double MinLatitude
        {
            get
            {
                return this._MinLatitude;
            }
        }

        public double MaxLatitude
        {
            get
            {
                return this._MaxLatitude;
            }
        }

        public double MinLongitude
        {
            get
            {
                return this._MinLongitude;
            }
        }

        public double MaxLongitude
        {
            get
            {
                return this._MaxLongitude;
            }
        }

        /// <summary>
        /// Built as left, top, right, bottom, so the northern limit is the top edge and the
        /// southern limit the bottom edge.
        /// </summary>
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
                return this._tileSize;
            }
        }


        /// <summary>
        /// Semi-major axis in metres of the WGS84 ellipsoid, the same ellipsoid pStart names; the
        /// reprojection here takes its ellipsoids from the proj4 strings instead.
        /// </summary>
        public override double Axis
        {
            get
            {
                return 6378137.0;
            }
        }

        /// <summary>
        /// Flattening paired with Axis for the same ellipsoid.
        /// </summary>
        public override double Flattening
        {
            get
            {
                return 0.003352810681182319;
            }
        }

        /// <summary>
        /// Fixes the lat/lng box that both conversions check or clamp against, and sets 256 × 256
        /// pixel tiles.
        /// </summary>
        public WMTSProjectionBrandenburgDOP()
        {
            _MinLatitude = 51.2635170114;
            _MaxLatitude = 53.6099294393;
            _MinLongitude = 11.1527687958;
            _MaxLongitude = 14.8390475065;
            _tileSize = new GSize(256, 256);
        }

        /// <summary>
        /// Maps a coordinate to a global pixel on this grid for the zoom; the result is counted in
        /// pixels, not tiles.
        /// </summary>
        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            GPoint result;
            // NaN input and any point outside the box both yield the sentinel (-10000, -10000); no
            // reprojection is attempted for them.
            if (double.IsNaN(lat) || double.IsNaN(lng))
            {
                result = new GPoint(-10000L, -10000L);
            }
            else if (lat < this.MinLatitude || lat > this.MaxLatitude || lng < this.MinLongitude || lng > this.MaxLongitude)
            {
                result = new GPoint(-10000L, -10000L);
            }
            else
            {
                GPoint point = GPoint.Empty;
                lat = PureProjection.Clip(lat, this.MinLatitude, this.MaxLatitude);
                lng = PureProjection.Clip(lng, this.MinLongitude, this.MaxLongitude);
                // DotSpatial takes an interleaved x,y array, so longitude goes first and latitude
                // second.
                double[] xy = new double[] { lng, lat };
                double[] z = new double[] { 1.0 };
                // Reprojects one point starting at index 0 and writes easting and northing back
                // into xy; z supplies the height array the call requires.
                Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);
                double rez = this.rez(zoom);
                // Floor keeps indices consistent on both sides of the origin: with rez 28 and
                // easting 300149, (300149 − 245149) / 28 = 1964.28 gives X = 1964, while a point
                // 14 m west of the origin gives −1 rather than 0. checked makes an out-of-range
                // cast throw OverflowException instead of wrapping.
                point.X = checked((long)Math.Floor((xy[0] - OriginX) / rez));
                // Northing falls toward the south, so the difference is taken from OriginY to make
                // Y grow downward; northing 5800137 at rez 28 gives (5940137 − 5800137) / 28 =
                // 5000.
                point.Y = checked((long)Math.Floor((OriginY - xy[1]) / rez));
                result = point;
            }
            return result;
        }

        /// <summary>
        /// Inverse of FromLatLngToPixel. It scales the pixel back to metres from the origin,
        /// reprojects to WGS84 and clamps to the box, so pixels beyond the covered area come back
        /// as border coordinates rather than their true position.
        /// </summary>
        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            PointLatLng result = PointLatLng.Empty;
            double rez = this.rez(zoom);
            // Pixel (1964, 5000) at rez 28 gives easting 245149 + 54992 = 300141 and northing
            // 5940137 − 140000 = 5800137; the sub-pixel part dropped by Floor on the way in is not
            // recovered.
            double[] xy = new double[] { x * rez + OriginX, OriginY - y * rez };
            double[] z = new double[] { 1.0 };
            // Same in-place call with the systems swapped, so xy ends up holding longitude, then
            // latitude.
            Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);
            // If clamping throws, the exception is swallowed and result keeps PointLatLng.Empty,
            // or has only the latitude already set.
            try
            {
                result.Lat = PureProjection.Clip(xy[1], this.MinLatitude, this.MaxLatitude);
                result.Lng = PureProjection.Clip(xy[0], this.MinLongitude, this.MaxLongitude);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Latitude is ignored: on this grid a pixel covers the same number of metres everywhere,
        /// so the answer depends only on zoom.
        /// </summary>
        public override double GetGroundResolution(int zoom, double latitude)
        {
            return this.rez(zoom);
        }

        private double rez(int zoom)
        {
            // Scale denominator times 2.54 / 9071.42857142857, which equals 0.00028 m, the 0.28 mm
            // pixel size WMTS assumes. An invalid zoom makes the array access throw
            // IndexOutOfRangeException.
            return ScaleDenominator[zoom] * 2.54 / 9071.42857142857;
        }

        /// <summary>
        /// Tile columns and rows start at 0 on every zoom.
        /// </summary>
        public override GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0L, 0L);
        }

        /// <summary>
        /// Returns the last valid tile column and row, one less than the counts; e.g. zoom 3 with
        /// 13 × 14 tiles gives (12, 13).
        /// </summary>
        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            GSize result = MatrixSize[zoom];
            result.Width -= 1L;
            result.Height -= 1L;
            return result;
        }
    }
    /// <summary>
    /// Saxony grid in a transverse Mercator with central meridian 12°, a 4,500,000 m false easting,
    /// the Bessel ellipsoid and the Potsdam datum; it has 19 zooms (0 to 18).
    /// </summary>
    public class WMTSProjectionSachsen : PureProjection
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLongitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLongitude;

        private GSize _tileSize;

        public static WMTSProjectionSachsen Instance = new WMTSProjectionSachsen();

        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        /// <summary>
        /// Target system for this grid; OriginX and OriginY below are in its metres.
        /// </summary>
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=tmerc +lat_0=0 +lon_0=12 +k=1.000000 +x_0=4500000 +y_0=0 +ellps=bessel +units=m +no_defs +datum=potsdam");
        /// <summary>
        /// Each entry is about half the one before, so rez halves per zoom: index 0 gives about
        /// 4892 m per pixel and index 18 about 0.0187 m.
        /// </summary>
        private static double[] ScaleDenominator = new double[]{ 17471320.7509, 8735660.37545, 4367830.18772, 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 68247.3466832, 34123.6733414, 17061.8366707, 8530.91833536, 4265.45916786, 2132.72958393, 1066.36479179, 533.182396071, 266.5911980355, 133.29559901775, 66.647799508875 };
        /// <summary>
        /// The first three zooms are a single tile each, so the whole grid fits one tile there.
        /// </summary>
        private static GSize[] MatrixSize = new GSize[] { new GSize(1, 1), new GSize(1, 1), new GSize(1, 1), new GSize(2, 2), new GSize(4, 3), new GSize(7, 5), new GSize(14,9), new GSize(27, 18), new GSize(53, 36), new GSize(106, 71), new GSize(211, 141), new GSize(421, 282), new GSize(841, 563), new GSize(1682, 1126), new GSize(3363, 2251), new GSize(6725, 4501), new GSize(13450, 9002), new GSize(26900, 18004), new GSize(53800, 36008) };
        private static double OriginX = 4478641.85331;
        private static double OriginY = 5734076.08774;

        public double MinLatitude
        {
            get
            {
                return this._MinLatitude;
            }
        }

        public double MaxLatitude
        {
            get
            {
                return this._MaxLatitude;
            }
        }

        public double MinLongitude
        {
            get
            {
                return this._MinLongitude;
            }
        }

        public double MaxLongitude
        {
            get
            {
                return this._MaxLongitude;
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
                return this._tileSize;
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

        /// <summary>
        /// Same box as WMTSProjectionSachsenDOP; the two Saxony grids differ only in their tile
        /// counts.
        /// </summary>
        public WMTSProjectionSachsen()
        {
            _MinLatitude = 50.0532061387;
            _MaxLatitude = 51.7463136439;
            _MinLongitude = 11.5850423231;
            _MaxLongitude = 15.1035927913;
            _tileSize = new GSize(256, 256);
        }

        /// <summary>
        /// Same pipeline as the Brandenburg conversion, but with the Potsdam-datum target and the
        /// Saxony origin.
        /// </summary>
        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            GPoint result;
            if (double.IsNaN(lat) || double.IsNaN(lng))
            {
                result = new GPoint(-10000L, -10000L);
            }
            else if (lat < this.MinLatitude || lat > this.MaxLatitude || lng < this.MinLongitude || lng > this.MaxLongitude)
            {
                result = new GPoint(-10000L, -10000L);
            }
            else
            {
                GPoint point = GPoint.Empty;
                lat = PureProjection.Clip(lat, this.MinLatitude, this.MaxLatitude);
                lng = PureProjection.Clip(lng, this.MinLongitude, this.MaxLongitude);
                double[] xy = new double[] { lng, lat };
                double[] z = new double[] { 1.0 };
                Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);
                double rez = this.rez(zoom);
                point.X = checked((long)Math.Floor((xy[0] - OriginX) / rez));
                point.Y = checked((long)Math.Floor((OriginY - xy[1]) / rez));
                result = point;
            }
            return result;
        }

        /// <summary>
        /// Pixels outside the covered area come back clamped to the Saxony box.
        /// </summary>
        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            PointLatLng result = PointLatLng.Empty;
            double rez = this.rez(zoom);
            double[] xy = new double[] { x * rez + OriginX, OriginY - y * rez };
            double[] z = new double[] { 1.0 };
            Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);
            try
            {
                result.Lat = PureProjection.Clip(xy[1], this.MinLatitude, this.MaxLatitude);
                result.Lng = PureProjection.Clip(xy[0], this.MinLongitude, this.MaxLongitude);
            }
            catch (Exception)
            {
            }
            return result;
        }

        public override double GetGroundResolution(int zoom, double latitude)
        {
            return this.rez(zoom);
        }

        private double rez(int zoom)
        {
            return ScaleDenominator[zoom] * 2.54 / 9071.42857142857;
        }

        public override GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0L, 0L);
        }

        /// <summary>
        /// E.g. zoom 4 has 4 × 3 tiles, so the last tile is (3, 2).
        /// </summary>
        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            GSize result = MatrixSize[zoom];
            result.Width -= 1L;
            result.Height -= 1L;
            return result;
        }
    }
    /// <summary>
    /// Second Saxony grid: same projection, origin, scales and box as WMTSProjectionSachsen, but
    /// its tile counts differ from zoom 6 to 15 (13 × 10 instead of 14 × 9 at zoom 6).
    /// </summary>
    public class WMTSProjectionSachsenDOP : PureProjection
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLongitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLongitude;

        private GSize _tileSize;

        public static WMTSProjectionSachsenDOP Instance = new WMTSProjectionSachsenDOP();

        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=tmerc +lat_0=0 +lon_0=12 +k=1.000000 +x_0=4500000 +y_0=0 +ellps=bessel +units=m +no_defs +datum=potsdam");
        private static double[] ScaleDenominator = new double[]{ 17471320.7509, 8735660.37545, 4367830.18772, 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 68247.3466832, 34123.6733414, 17061.8366707, 8530.91833536, 4265.45916786, 2132.72958393, 1066.36479179, 533.182396071, 266.5911980355, 133.29559901775, 66.647799508875 };
        /// <summary>
        /// From zoom 16 on, the counts match those of WMTSProjectionSachsen.
        /// </summary>
        private static GSize[] MatrixSize = new GSize[] { new GSize(1, 1), new GSize(1, 1), new GSize(1, 1), new GSize(2, 2), new GSize(4, 3), new GSize(7, 5), new GSize(13,10), new GSize(25, 19), new GSize(50, 38), new GSize(100, 75), new GSize(199, 150), new GSize(398, 299), new GSize(796, 597), new GSize(1592, 1194), new GSize(3183, 2388), new GSize(6365, 4776), new GSize(13450, 9002), new GSize(26900, 18004), new GSize(53800, 36008) };
        private static double OriginX = 4478641.85331;
        private static double OriginY = 5734076.08774;

        public double MinLatitude
        {
            get
            {
                return this._MinLatitude;
            }
        }

        public double MaxLatitude
        {
            get
            {
                return this._MaxLatitude;
            }
        }

        public double MinLongitude
        {
            get
            {
                return this._MinLongitude;
            }
        }

        public double MaxLongitude
        {
            get
            {
                return this._MaxLongitude;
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
                return this._tileSize;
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

        public WMTSProjectionSachsenDOP()
        {
            _MinLatitude = 50.0532061387;
            _MaxLatitude = 51.7463136439;
            _MinLongitude = 11.5850423231;
            _MaxLongitude = 15.1035927913;
            _tileSize = new GSize(256, 256);
        }

        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            GPoint result;
            if (double.IsNaN(lat) || double.IsNaN(lng))
            {
                result = new GPoint(-10000L, -10000L);
            }
            else if (lat < this.MinLatitude || lat > this.MaxLatitude || lng < this.MinLongitude || lng > this.MaxLongitude)
            {
                result = new GPoint(-10000L, -10000L);
            }
            else
            {
                GPoint point = GPoint.Empty;
                lat = PureProjection.Clip(lat, this.MinLatitude, this.MaxLatitude);
                lng = PureProjection.Clip(lng, this.MinLongitude, this.MaxLongitude);
                double[] xy = new double[] { lng, lat };
                double[] z = new double[] { 1.0 };
                Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);
                double rez = this.rez(zoom);
                point.X = checked((long)Math.Floor((xy[0] - OriginX) / rez));
                point.Y = checked((long)Math.Floor((OriginY - xy[1]) / rez));
                result = point;
            }
            return result;
        }

        /// <summary>
        /// This conversion has no try/catch around the clamping, so an exception from Clip reaches
        /// the caller.
        /// </summary>
        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            PointLatLng result = PointLatLng.Empty;
            double rez = this.rez(zoom);
            double[] xy = new double[] { x * rez + OriginX, OriginY - y * rez };
            double[] z = new double[] { 1.0 };
            Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);
            result.Lat = PureProjection.Clip(xy[1], this.MinLatitude, this.MaxLatitude);
            result.Lng = PureProjection.Clip(xy[0], this.MinLongitude, this.MaxLongitude);
            return result;
        }

        public override double GetGroundResolution(int zoom, double latitude)
        {
            return this.rez(zoom);
        }

        private double rez(int zoom)
        {
            return ScaleDenominator[zoom] * 2.54 / 9071.42857142857;
        }

        public override GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0L, 0L);
        }

        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            GSize result = MatrixSize[zoom];
            result.Width -= 1L;
            result.Height -= 1L;
            return result;
        }
    }
    /// <summary>
    /// Grid in UTM zone 33 with a square tile matrix that doubles each zoom and a wide lat/lng box
    /// (40–60° N, 1–18° E).
    /// </summary>
    public class WMTSProjectionMV : PureProjection
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLatitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MinLongitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _MaxLongitude;

        private GSize _tileSize;

        public static WMTSProjectionMV Instance = new WMTSProjectionMV();

        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=utm +zone=33 +ellps=GRS80 +units=m +no_defs +datum=WGS84");
        private static double[] ScaleDenominator = new double[]{ 17471320.7509, 8735660.37545, 4367830.18772, 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 68247.3466832, 34123.6733414, 17061.8366707, 8530.91833536, 4265.45916786, 2132.72958393, 1066.36479179, 533.182396071, 266.5911980355, 133.29559901775, 66.647799508875 };
        /// <summary>
        /// 18 entries with 2^zoom tiles per side, so GetTileMatrixMaxXY accepts zoom 0 to 17 while
        /// rez accepts 0 to 18.
        /// </summary>
        private static GSize[] MatrixSize = new GSize[]{ new GSize(1, 1), new GSize(2, 2), new GSize(4, 4), new GSize(8, 8), new GSize(16, 16), new GSize(32, 32), new GSize(64, 64), new GSize(128, 128), new GSize(256, 256), new GSize(512, 512), new GSize(1024, 1024), new GSize(2048, 2048), new GSize(4096, 4096), new GSize(8192, 8192), new GSize(16384, 16384), new GSize(32768, 32768), new GSize(65536, 65536), new GSize(131072, 131072) };
        private static double OriginX = -464849.38;
        private static double OriginY = 6310160.14;

        public double MinLatitude
        {
            get
            {
                return this._MinLatitude;
            }
        }

        public double MaxLatitude
        {
            get
            {
                return this._MaxLatitude;
            }
        }

        public double MinLongitude
        {
            get
            {
                return this._MinLongitude;
            }
        }

        public double MaxLongitude
        {
            get
            {
                return this._MaxLongitude;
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
                return this._tileSize;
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

        /// <summary>
        /// This box serves both for the out-of-range test and for clamping.
        /// </summary>
        public WMTSProjectionMV()
        {
            _MinLatitude = 40;
            _MaxLatitude = 60;
            _MinLongitude = 1;
            _MaxLongitude = 18;
            _tileSize = new GSize(256, 256);
        }

        /// <summary>
        /// Same conversion as the other classes; only the target system, origin and scale table
        /// belong to this grid.
        /// </summary>
        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            GPoint result;
            if (double.IsNaN(lat) || double.IsNaN(lng))
            {
                result = new GPoint(-10000L, -10000L);
            }
            else if (lat < this.MinLatitude || lat > this.MaxLatitude || lng < this.MinLongitude || lng > this.MaxLongitude)
            {
                result = new GPoint(-10000L, -10000L);
            }
            else
            {
                GPoint point = GPoint.Empty;
                lat = PureProjection.Clip(lat, this.MinLatitude, this.MaxLatitude);
                lng = PureProjection.Clip(lng, this.MinLongitude, this.MaxLongitude);
                double[] xy = new double[] { lng, lat };
                double[] z = new double[] { 1.0 };
                Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);
                double rez = this.rez(zoom);
                GSize tileMatrixSizePixel = this.GetTileMatrixSizePixel(zoom);
                point.X = checked((long)Math.Floor((xy[0] - OriginX) / rez));
                point.Y = checked((long)Math.Floor((OriginY - xy[1]) / rez));
                result = point;
            }
            return result;
        }

        /// <summary>
        /// Clamps to the box, so every pixel maps to a point within 40–60° N and 1–18° E.
        /// </summary>
        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            PointLatLng result = PointLatLng.Empty;
            double rez = this.rez(zoom);
            GSize tileMatrixSizePixel = this.GetTileMatrixSizePixel(zoom);
            double[] xy = new double[] { x * rez + OriginX, OriginY - y * rez };
            double[] z = new double[] { 1.0 };
            Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);
            result.Lat = PureProjection.Clip(xy[1], this.MinLatitude, this.MaxLatitude);
            result.Lng = PureProjection.Clip(xy[0], this.MinLongitude, this.MaxLongitude);
            return result;
        }

        /// <summary>
        /// Constant per zoom; e.g. zoom 0 gives about 4892 m per pixel.
        /// </summary>
        public override double GetGroundResolution(int zoom, double latitude)
        {
            return this.rez(zoom);
        }

        private double rez(int zoom)
        {
            return ScaleDenominator[zoom] * 2.54 / 9071.42857142857;
        }

        public override GSize GetTileMatrixMinXY(int zoom)
        {
            return new GSize(0, 0);
        }

        /// <summary>
        /// Zoom 3 has 8 × 8 tiles, giving (7, 7); zoom 18 is past the table and throws.
        /// </summary>
        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            GSize result = MatrixSize[zoom];
            result.Width -= 1L;
            result.Height -= 1L;
            return result;
        }
    }
}
