/*
 * Converts between WGS84 latitude/longitude and pixel positions on a tile grid whose projected
 * coordinates are UTM zone 32 in meters. FromLatLngToPixel rejects NaN or out-of-bounds input,
 * reprojects through DotSpatial from pStart to pEnd, then divides the offset from OriginX/OriginY
 * by the per-zoom resolution from rez. FromPixelToLatLng runs the same steps in reverse.
 * ScaleDenominator and MatrixSize are both indexed by zoom and cover 0 to 18.
 */
using System;
using System.Diagnostics;
using GMap.NET;

namespace GMap.Net.GMap.NET.Projections
{
	using DotSpatial.Projections;

	public class WMTSProjectionBKG : PureProjection
	{
		/// <summary>
		/// Static initializers run in textual order, so Instance is constructed before pStart, pEnd
		/// and the arrays are assigned; the constructor must not read them.
		/// </summary>
		public static WMTSProjectionBKG Instance = new WMTSProjectionBKG();
        private static ProjectionInfo pStart = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
        private static ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=utm +zone=32 +ellps=GRS80 +units=m +no_defs +datum=WGS84");
        /// <summary>
        /// One entry per zoom from 0 to 18, each half the previous; rez turns an entry into
        /// projected meters per pixel.
        /// </summary>
        static double[] ScaleDenominator = new double[] { 17471320.7509, 8735660.37545, 4367830.18772, 2183915.09386, 1091957.54693, 545978.773466, 272989.386733, 136494.693366, 68247.3466832, 34123.6733414, 17061.8366707, 8530.91833536, 4265.45916786,2132.72958393,1066.36479179,533.182396071, 266.5911980355,133.29559901775, 66.647799508875 };
        /// <summary>
        /// Tile count per zoom. It has one entry per scale level.
        /// </summary>
        static GSize[] MatrixSize = new GSize[] { new GSize(1, 1), new GSize(2, 2), new GSize(4, 4), new GSize(8, 8), new GSize(16, 16), new GSize(32, 32), new GSize(64, 64), new GSize(128, 128), new GSize(256, 256), new GSize(512, 512), new GSize(1024, 1024), new GSize(2048, 2048), new GSize(4096, 4096), new GSize(8192, 8192), new GSize(16384, 16384), new GSize(32768, 32768), new GSize(65536, 65536), new GSize(131072, 131072), new GSize(262144, 262144) };
        /// <summary>
        /// Top-left corner of the tile grid in projected meters: pixel X grows east from OriginX
        /// and pixel Y grows south from OriginY.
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

		public WMTSProjectionBKG()
		{
			// This latitude/longitude box both rejects input in FromLatLngToPixel and clamps
			// output in FromPixelToLatLng.
			_MinLatitude = 40;
			_MaxLatitude = 60;
			_MinLongitude = 1;
			_MaxLongitude = 18;
			_tileSize = new GSize(256, 256);
		}

		public override RectLatLng Bounds
		{
			// FromLTRB takes left, top, right, bottom, so the maximum latitude is passed as the
			// top edge.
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
			// Any NaN or out-of-bounds coordinate yields the sentinel point (-10000, -10000)
			// instead of throwing.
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

				// Longitude goes first because x precedes y; the projected result is read back
				// from xy, so ReprojectPoints overwrites it in place, and z carries one height for
				// the single point.
				double[] xy = new double[2] { lng , lat };
				double[] z = new double[1] { 1.0f };
				DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);

				double rez = this.rez(zoom);

				// Floor assigns a point to the pixel that contains it; Y is taken from OriginY
				// minus northing because northing grows upward while pixel rows grow downward.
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

			// Pixel counts times rez, offset from the origin, give projected meters that are
			// reprojected back to longitude/latitude; there is no NaN or range check here, and the
			// result is clamped to Bounds instead.
			double[] xy = new double[2] { ((x) * rez) + OriginX, OriginY - ((y) *rez) };
			double[] z = new double[1] { 1.0f };
			DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pEnd, pStart, 0, 1);

			ret.Lat = Clip(xy[1], MinLatitude, MaxLatitude);
			ret.Lng = Clip(xy[0], MinLongitude, MaxLongitude);

			return ret;
		}

		public override double GetGroundResolution(int zoom, double latitude)
		{
			// The latitude argument is ignored; the resolution depends only on zoom.
			return (rez(zoom));
		}

		private double rez(int zoom)
		{
            // 2.54 / 9071.42857142857 ≈ 0.00028, so rez ≈ ScaleDenominator × 0.00028; at zoom 0,
            // 17471320.7509 × 0.00028 ≈ 4891.97 meters per pixel. A zoom outside 0 to 18 throws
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
            // Tile indexes start at 0 on both axes at every zoom.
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
            // MatrixSize holds tile counts, so one is subtracted to get the highest index: 8 × 8
            // tiles at zoom 3 give a maximum of (7, 7).
            GSize maxXY = MatrixSize[zoom];
            maxXY.Width--;
            maxXY.Height--;

            return maxXY;
        }
    }
}
