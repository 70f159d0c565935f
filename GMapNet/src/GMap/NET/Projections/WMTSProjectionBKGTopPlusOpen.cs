/*
 * Converts between WGS84 latitude/longitude and pixel positions on a spherical Mercator tile grid
 * in meters, with a sphere radius of 6378137. FromLatLngToPixel rejects NaN or out-of-range input,
 * reprojects through DotSpatial from pStart to pEnd, then divides the offset from OriginX/OriginY
 * by the per-zoom resolution from rez. FromPixelToLatLng reverses those steps. ScaleDenominator
 * and MatrixSize are both indexed by zoom and cover 0 to 18.
 */
using System;
using System.Diagnostics;
using GMap.NET;

namespace GMap.Net.GMap.NET.Projections
{
	using DotSpatial.Projections;

	public class WMTSProjectionBKGTopPlusOpen : PureProjection
	{
		/// <summary>
		/// Static initializers run in textual order, so Instance is built before pStart, pEnd and
		/// the arrays exist; the constructor must not use them.
		/// </summary>
		public static WMTSProjectionBKGTopPlusOpen Instance = new WMTSProjectionBKGTopPlusOpen();
        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext +no_defs");
       /// <summary>
       /// One entry per zoom, each half the previous; rez multiplies an entry by about 0.00028 to
       /// get meters per pixel.
       /// </summary>
       static double[] ScaleDenominator = new double[] { 559082264.029, 279541132.014, 139770566.007, 69885283.0036, 34942641.5018, 17471320.7509, 8735660.37545, 4367830.18772, 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366,68247.3466832,34123.6733416,17061.8366708,8530.9183354,4265.4591677,2132.72958385 };
        /// <summary>
        /// Tile count per zoom, indexed by the zoom value.
        /// </summary>
        static GSize[] MatrixSize = new GSize[] { new GSize(1, 1), new GSize(2, 2), new GSize(4, 4), new GSize(8, 8), new GSize(16,16),new GSize(32,32), new GSize(64 , 64), new GSize(128,128), new GSize(256,256), new GSize(512,512), new GSize(1024,1024), new GSize(2048,2048), new GSize(4096,4096), new GSize(8192,8192), new GSize(16384,16384), new GSize(32768,32768), new GSize(65536,65536), new GSize(131072,131072), new GSize(262144,262144) };
        /// <summary>
        /// Top-left grid corner in projected meters. Because the values are symmetric, projected
        /// (0, 0) sits at the grid center: at zoom 0, 20037508.3428 / 156543.03 ≈ 128, the middle
        /// of the single 256-pixel tile.
        /// </summary>
        static double OriginX = -20037508.3428;
        static double OriginY = 20037508.3428;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MinLatitude;
		public double MinLatitude
		{
			get { return _MinLatitude; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MaxLatitude;
		public double MaxLatitude
		{
			get { return _MaxLatitude; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MinLongitude;
		public double MinLongitude
		{
			get { return _MinLongitude; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MaxLongitude;
		public double MaxLongitude
		{
			get { return _MaxLongitude; }
		}

		public WMTSProjectionBKGTopPlusOpen()
		{
			// Latitudes beyond ±85.0511287798 are rejected on input and clamped on output;
			// longitude covers the full −180 to 180.
			_MinLatitude = -85.0511287798;
			_MaxLatitude = 85.0511287798;
			_MinLongitude = -180;
			_MaxLongitude = 180;
			_tileSize = new GSize(256, 256);
		}

		public override RectLatLng Bounds
		{
			// FromLTRB takes left, top, right, bottom, so MaxLatitude is the top edge.
			get { return RectLatLng.FromLTRB(MinLongitude, MaxLatitude, MaxLongitude, MinLatitude); }
		}

		GSize _tileSize;

		public override GSize TileSize
		{
			get { return _tileSize; }
		}

		public override double Axis
		{
			get { return 6378137; }
		}

		public override double Flattening
		{
			get { return (1.0 / 298.257222101); }
		}

		public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
		{
			GPoint ret;
			// NaN or out-of-bounds input returns the sentinel point (-10000, -10000) rather than
			// throwing.
			if (double.IsNaN(lat))
				ret = new GPoint(-10000, -10000);
			else if (double.IsNaN(lng))
				ret = new GPoint(-10000, -10000);
			else if (lat < MinLatitude)
				ret = new GPoint(-10000, -10000);
			else if (lat > MaxLatitude)
				ret = new GPoint(-10000, -10000);
			else if (lng < MinLongitude)
				ret = new GPoint(-10000, -10000);
			else if (lng > MaxLongitude)
				ret = new GPoint(-10000, -10000);
			else
			{
				GPoint ret0 = GPoint.Empty;

				lat = Clip(lat, MinLatitude, MaxLatitude);
				lng = Clip(lng, MinLongitude, MaxLongitude);

				// x comes before y, so longitude is placed first; ReprojectPoints writes the
				// projected meters back into xy, and z holds one height for the single point.
				double[] xy = new double[2] { lng , lat };
				double[] z = new double[1] { 1.0f };
				DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);

				double rez = this.rez(zoom);

				// Floor picks the containing pixel; Y is measured downward from OriginY because
				// Mercator y grows northward while pixel rows grow southward.
				ret0.X = (long)Math.Floor(((xy[0] - OriginX) / rez));
				ret0.Y = (long)Math.Floor(((OriginY - xy[1]) / rez));

				ret = ret0;
			}
			return ret;
		}

		public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
		{
			PointLatLng ret = PointLatLng.Empty;

			double rez = this.rez(zoom);

			// Pixel counts times rez, offset from the origin, give Mercator meters that are
			// reprojected to longitude/latitude; input is not range-checked, but the output is
			// clamped to Bounds.
			double[] xy = new double[2] { ((x) * rez) + OriginX, OriginY - ((y) *rez) };
			double[] z = new double[1] { 1.0f };
			DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);

			ret.Lat = Clip(xy[1], MinLatitude, MaxLatitude);
			ret.Lng = Clip(xy[0], MinLongitude, MaxLongitude);

			return ret;
		}

		public override double GetGroundResolution(int zoom, double latitude)
		{
			// Latitude is not used; the value varies only with zoom.
			return (rez(zoom));
		}

		private double rez(int zoom)
		{
            // 2.54 / 9071.42857142857 ≈ 0.00028; at zoom 0, 559082264.029 × 0.00028 ≈ 156543.03
            // meters per pixel. A zoom outside 0 to 18 throws IndexOutOfRangeException.
            double s = ScaleDenominator[zoom] * 2.54;
            s = s / 9071.42857142857;
            return (s);
		}

        /// <summary>
        /// Gets the pixel matrix min.
        /// </summary>
        /// <param name="zoom">The zoom.</param>
        /// <returns></returns>
        public override GSize GetTileMatrixMinXY(int zoom)
        {
            // Tile indexes start at 0 on both axes for every zoom.
            GSize minXY = new GSize(0, 0);

            return minXY;
        }

        /// <summary>
        /// Gets the pixel matrix max.
        /// </summary>
        /// <param name="zoom">The zoom.</param>
        /// <returns></returns>
        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            // Counts become highest indexes by subtracting one: 16 × 16 tiles at zoom 4 give a
            // maximum of (15, 15).
            GSize maxXY = MatrixSize[zoom];
            maxXY.Width--;
            maxXY.Height--;

            return maxXY;
        }
    }
}
