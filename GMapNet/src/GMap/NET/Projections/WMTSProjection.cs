/*
 * Converts between WGS84 latitude/longitude and WMTS pixel coordinates for one tile matrix set,
 * using DotSpatial to reproject into a configurable target CRS. Each zoom level indexes a scale
 * denominator, which rez turns into metres per pixel, and a matrix size, which gives the tile
 * range. Pixels are counted from the top-left origin (OriginX, OriginY), with Y growing downward.
 * Zoom levels above the last entry are clamped to the last one. Replace Proj4, ScaleDenominator,
 * MatrixSize, the origin and the bounds together, because the defaults all assume web Mercator in
 * metres.
 */
using DotSpatial.Projections;
using GMap.NET;
using System;
using System.Diagnostics;
namespace GMap.Net.GMap.NET.Projections
{
	public class WMTSProjection : PureProjection
	{
		private ProjectionInfo _Projection_WGS84;

		private ProjectionInfo _Projection_GK3;

		/// <summary>
		/// Target CRS for pixel maths; the Proj4 setter replaces it, and both conversion methods
		/// use it as one end of the reprojection.
		/// </summary>
		private ProjectionInfo _Projection;

		/// <summary>
		/// Indexed by zoom level alongside MatrixSize; the two arrays are read separately, so they
		/// should have the same length.
		/// </summary>
		private double[] _ScaleDenominator;

		private GSize[] _MatrixSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _TileSizeWidth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _TileSizeHeight;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MinLatitude;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MaxLatitude;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MinLongitude;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _MaxLongitude;

		/// <summary>
		/// Top-left corner of the tile matrix in target-CRS units; X pixels count rightward from
		/// OriginX and Y pixels downward from OriginY.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _OriginX;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _OriginY;

		public int TileSizeWidth
		{
			get
			{
				return _TileSizeWidth;
			}
			set
			{
				_TileSizeWidth = value;
			}
		}

		public int TileSizeHeight
		{
			get
			{
				return _TileSizeHeight;
			}
			set
			{
				_TileSizeHeight = value;
			}
		}

		public double MinLatitude
		{
			get
			{
				return _MinLatitude;
			}
			set
			{
				_MinLatitude = value;
			}
		}

		public double MaxLatitude
		{
			get
			{
				return _MaxLatitude;
			}
			set
			{
				_MaxLatitude = value;
			}
		}

		public double MinLongitude
		{
			get
			{
				return _MinLongitude;
			}
			set
			{
				_MinLongitude = value;
			}
		}

		public double MaxLongitude
		{
			get
			{
				return _MaxLongitude;
			}
			set
			{
				_MaxLongitude = value;
			}
		}

		public double OriginX
		{
			get
			{
				return _OriginX;
			}
			set
			{
				_OriginX = value;
			}
		}

		public double OriginY
		{
			get
			{
				return _OriginY;
			}
			set
			{
				_OriginY = value;
			}
		}

		public override GSize TileSize
		{
			get
			{
				return new GSize(TileSizeWidth, TileSizeHeight);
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

		public string Proj4
		{
			get 
			{
				return _Projection.ToProj4String();
			}
			set
			{
				_Projection = ProjectionInfo.FromProj4String(value);
			}
		}

		public double[] ScaleDenominator
		{
			get
			{
				return _ScaleDenominator;
			}
			set
			{
				_ScaleDenominator = value;
			}
		}

		public GSize[] MatrixSize
		{
			get
			{
				return _MatrixSize;
			}
			set
			{
				_MatrixSize = value;
			}
		}

		/// <summary>
		/// FromLTRB takes left, top, right, bottom, so MaxLatitude is passed as the top edge.
		/// </summary>
		public override RectLatLng Bounds
		{
			get
			{
				return RectLatLng.FromLTRB(MinLongitude, MaxLatitude, MaxLongitude, MinLatitude);
			}
		}

		public WMTSProjection()
		{
			_Projection_WGS84 = ProjectionInfo.FromProj4String("+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs");
			_Projection_GK3 = ProjectionInfo.FromProj4String("+proj=tmerc +lat_0=0 +lon_0=12 +k=1 +x_0=4500000 +y_0=0 +ellps=bessel +datum=potsdam +units=m +no_defs");
			// The default CRS is web Mercator, in metres like OriginX, OriginY and the resolutions.
			_Projection = ProjectionInfo.FromProj4String("+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext +no_defs");
			// These values are read by rez as scale denominators, with entry 0 being the coarsest
			// level.
			_ScaleDenominator = new double[19] { 559082264.028717, 279541132.014358, 139770566.007179, 69885283.0035897, 34942641.5017948, 17471320.7508974, 8735660.37544871, 4367830.18772435, 2183915.09386217, 1091957.54693108, 545978.773465544, 272989.386732772, 136494.693366386, 68247.3466831930, 34123.6733415965, 17061.8366707982, 8530.91833539913, 4265.45916769956, 2132.72958384978 };
			_MatrixSize = new GSize[19]
			{
				new GSize(1, 1),
				new GSize(2, 2),
				new GSize(4, 4),
				new GSize(8, 8),
				new GSize(16, 16),
				new GSize(32, 32),
				new GSize(64, 64),
				new GSize(128, 128),
				new GSize(256, 256),
				new GSize(512, 512),
				new GSize(1024, 1024),
				new GSize(2048, 2048),
				new GSize(4096, 4096),
				new GSize(8192, 8192),
				new GSize(16384, 16384),
				new GSize(32768, 32768),
				new GSize(65536, 65536),
				new GSize(131072, 131072),
				new GSize(262144, 262144)
			};
			TileSizeWidth = 256;
			TileSizeHeight = 256;
			MinLatitude = -85.05112877980661;
			MaxLatitude = 85.05112877980661;
			MinLongitude = -180.0;
			MaxLongitude = 180.0;
			// With 256-pixel tiles and level 0 at about 156543.03 m per pixel, one tile spans
			// about 40075016.7 m, which is twice this origin offset, so a single tile covers the
			// whole span.
			OriginX = -20037508.3428;
			OriginY = 20037508.3428;
		}

		/// <summary>
		/// Returns (-10000, -10000) for NaN or out-of-bounds input instead of throwing; in the
		/// checked block, a double-to-long cast that is out of range throws OverflowException.
		/// </summary>
		public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
		{
			if (zoom >= MatrixSize.Length)
			{
				zoom = MatrixSize.Length - 1;
			}
			checked
			{
				GPoint result;
				if (double.IsNaN(lat))
				{
					result = new GPoint(-10000L, -10000L);
				}
				else if (double.IsNaN(lng))
				{
					result = new GPoint(-10000L, -10000L);
				}
				else if (lat < MinLatitude)
				{
					result = new GPoint(-10000L, -10000L);
				}
				else if (lat > MaxLatitude)
				{
					result = new GPoint(-10000L, -10000L);
				}
				else if (lng < MinLongitude)
				{
					result = new GPoint(-10000L, -10000L);
				}
				else if (lng > MaxLongitude)
				{
					result = new GPoint(-10000L, -10000L);
				}
				else
				{
					GPoint point = GPoint.Empty;
					lat = PureProjection.Clip(lat, MinLatitude, MaxLatitude);
					lng = PureProjection.Clip(lng, MinLongitude, MaxLongitude);
					double[] xy = new double[2]
					{
						lng,
						lat
					};
					double[] z = new double[1]
					{
						1.0
					};
					// Reprojects the single point in place: xy is overwritten with target-CRS x
					// and y, and z is a placeholder height.
					Reproject.ReprojectPoints(xy, z, _Projection_WGS84, _Projection, 0, 1);
					double res = rez(zoom);
					// Example at zoom 0 for longitude 0: x is 0, so (0 + 20037508.3428) /
					// 156543.03 gives about 128, the middle of the single 256-pixel tile.
					point.X = (long)Math.Floor((xy[0] - OriginX) / res);
					point.Y = (long)Math.Floor((OriginY - xy[1]) / res);
					result = point;
				}
				return result;
			}
		}

		/// <summary>
		/// Inverse of FromLatLngToPixel: turns the pixel back into target-CRS metres from the
		/// origin, reprojects to WGS84, then clips the result to the bounds.
		/// </summary>
		public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
		{
			if (zoom >= MatrixSize.Length)
			{
				zoom = MatrixSize.Length - 1;
			}
			checked
			{
				PointLatLng result = PointLatLng.Empty;
				double res = rez(zoom);
				double[] xy = new double[2]
				{
					x * res + OriginX,
					OriginY - y * res
				};
				double[] z = new double[1]
				{
					1.0
				};
				Reproject.ReprojectPoints(xy, z, _Projection, _Projection_WGS84, 0, 1);
				result.Lat = PureProjection.Clip(xy[1], MinLatitude, MaxLatitude);
				result.Lng = PureProjection.Clip(xy[0], MinLongitude, MaxLongitude);
				return result;
			}
		}

		/// <summary>
		/// Ignores latitude and returns the level's metres per pixel in the target CRS.
		/// </summary>
		public override double GetGroundResolution(int zoom, double latitude)
		{
			if (zoom >= MatrixSize.Length)
			{
				zoom = MatrixSize.Length - 1;
			}
			return rez(zoom);
		}

		private double rez(int zoom)
		{
			// Clamps on its own against ScaleDenominator, because this array can have a different
			// length from MatrixSize.
			if (zoom >= ScaleDenominator.Length)
			{
				zoom = ScaleDenominator.Length - 1;
			}
			// Dividing 2.54 by 9071.428571428571 gives 0.00028 metres per pixel of scale, so level
			// 0 gives 559082264.03 × 0.00028 ≈ 156543.03 m per pixel.
			return ScaleDenominator[zoom] * 2.54 / 9071.428571428571;
		}

		public override GSize GetTileMatrixMinXY(int zoom)
		{
			if (zoom >= MatrixSize.Length)
			{
				zoom = MatrixSize.Length - 1;
			}
			// Every level's tile indices start at column 0 and row 0.
			return new GSize(0L, 0L);
		}

		public override GSize GetTileMatrixMaxXY(int zoom)
		{
			if (zoom >= MatrixSize.Length)
			{
				zoom = MatrixSize.Length - 1;
			}
			checked
			{
				// Returns the largest tile index, not the count; for example, level 3 is 8 × 8, so
				// the maximum is 7, 7.
				GSize result = MatrixSize[zoom];
				result.Width--;
				result.Height--;
				return result;
			}
		}
	}
}
