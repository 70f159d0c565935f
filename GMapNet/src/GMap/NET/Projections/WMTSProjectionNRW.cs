/*
 * Converts between WGS84 latitude/longitude and pixel positions on a tile grid in UTM zone 32
 * meters, whose tile counts at higher zooms are not square. FromLatLngToPixel rejects NaN or
 * out-of-bounds input, reprojects through DotSpatial from pStart to pEnd, then divides the offset
 * from OriginX/OriginY by the per-zoom resolution from rez. FromPixelToLatLng reverses the steps.
 * ScaleDenominator and MatrixSize are indexed by zoom and cover only 0 to 16.
 */
using System;
using System.Diagnostics;
using GMap.NET;

namespace GMap.Net.GMap.NET.Projections
{
	using DotSpatial.Projections;

	public class WMTSProjectionNRW : PureProjection
	{
		/// <summary>
		/// Static initializers run top to bottom, so Instance is constructed while pStart, pEnd and
		/// the arrays are still unassigned; the constructor must not touch them.
		/// </summary>
		public static WMTSProjectionNRW Instance = new WMTSProjectionNRW();
        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=utm +zone=32 +ellps=GRS80 +units=m +no_defs +datum=WGS84");
        /// <summary>
        /// Seventeen entries, zoom 0 to 16, matching the seventeen MatrixSize entries; each is half
        /// the previous.
        /// </summary>
        static double[] ScaleDenominator = new double[] { 17471320.7509, 8735660.37545, 4367830.18772, 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 68247.3466832, 34123.6733414, 17061.8366707, 8530.91833536, 4265.45916786, 2132.72958393, 1066.36479179, 533.182396071, 266.5911980355 };
        /// <summary>
        /// Tile count per zoom. Some levels are not powers of two. GetTileMatrixMaxXY reads the
        /// entry at the zoom index.
        /// </summary>
        static GSize[] MatrixSize = new GSize[] { new GSize(1, 1), new GSize(2, 2), new GSize(4, 4), new GSize(8, 8), new GSize(16, 16), new GSize(32, 32), new GSize(64, 64), new GSize(128, 128), new GSize(256, 256),new GSize(511, 512), new GSize(1021, 1024), new GSize(2042, 2048), new GSize(4084, 4096), new GSize(8167, 8192), new GSize(16334, 16384), new GSize(32667, 32768), new GSize(65334, 65536) };
        /// <summary>
        /// Top-left corner of the grid in projected meters: pixel X counts east from OriginX, pixel
        /// Y counts south from OriginY.
        /// </summary>
        static double OriginX = -46133.17;
        static double OriginY = 6301219.54;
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

		public WMTSProjectionNRW()
		{
			// This box rejects input in FromLatLngToPixel and clamps output in FromPixelToLatLng.
			_MinLatitude = 40;
			_MaxLatitude = 60;
			_MinLongitude = 1;
			_MaxLongitude = 18;
			_tileSize = new GSize(256, 256);
		}

		public override RectLatLng Bounds
		{
			// FromLTRB expects left, top, right, bottom, hence MaxLatitude as the top.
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
			// NaN or out-of-bounds coordinates produce the sentinel (-10000, -10000) instead of an
			// exception.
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

				// Longitude first because x precedes y; the converted easting and northing are
				// read back from xy after ReprojectPoints fills it, and z supplies one height for
				// the single point.
				double[] xy = new double[2] { lng , lat };
				double[] z = new double[1] { 1.0f };
				DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);

				double rez = this.rez(zoom);

				// Floor maps a point to the pixel containing it; Y subtracts northing from OriginY
				// since rows increase southward.
				ret0.X = (long)Math.Floor(((xy[0] - OriginX) / rez));
				ret0.Y = (long)Math.Floor(((OriginY - xy[1]) /  rez));

				ret = ret0;
			}
			return ret;
		}

		public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
		{
			PointLatLng ret = PointLatLng.Empty;

			double rez = this.rez(zoom);

			// Pixel counts times rez plus the origin give projected meters, which are reprojected
			// to longitude/latitude and clamped to Bounds; there is no NaN or range check on this
			// path.
			double[] xy = new double[2] { ((x) * rez) + OriginX, OriginY - ((y) *rez) };
			double[] z = new double[1] { 1.0f };
			DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);

			ret.Lat = Clip(xy[1], MinLatitude, MaxLatitude);
			ret.Lng = Clip(xy[0], MinLongitude, MaxLongitude);

			return ret;
		}

		public override double GetGroundResolution(int zoom, double latitude)
		{
			// The latitude argument has no effect; only zoom matters.
			return (rez(zoom));
		}

		private double rez(int zoom)
		{
            // Multiplying by 2.54 and dividing by 9071.42857142857 scales by about 0.00028: zoom 0
            // gives 17471320.7509 × 0.00028 ≈ 4891.97 meters per pixel. Zooms above 16 throw
            // IndexOutOfRangeException.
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
            // Indexes start at 0 on both axes at every zoom.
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
            // Tile counts minus one give the highest index: at zoom 9 the count (511, 512) yields
            // a maximum of (510, 511).
            GSize maxXY = MatrixSize[zoom];
            maxXY.Width--;
            maxXY.Height--;

            return maxXY;
        }
    }
}
