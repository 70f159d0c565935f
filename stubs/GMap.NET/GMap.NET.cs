// Stand-in for GMap.NET's core (not served here): the types and members that the map providers of GMapNet
// call, doing their real work. The map control itself is not part of it.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GMap.NET
{
    public struct GPoint
    {
        public static readonly GPoint Empty = new GPoint();

        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }
        public long Y { get; set; }

        public override string ToString() { return "{X=" + X + ",Y=" + Y + "}"; }
    }

    public struct GSize
    {
        public GSize(long width, long height)
        {
            Width = width;
            Height = height;
        }

        public long Width { get; set; }
        public long Height { get; set; }

        public override string ToString() { return "{Width=" + Width + ",Height=" + Height + "}"; }
    }

    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }

        public override string ToString() { return "{Lat=" + Lat + ",Lng=" + Lng + "}"; }
    }

    public struct RectLatLng
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        /// <summary>
        /// Left and right are longitudes, top and bottom latitudes.
        /// </summary>
        public static RectLatLng FromLTRB(double leftLng, double topLat, double rightLng, double bottomLat)
        {
            return new RectLatLng { Left = leftLng, Top = topLat, Right = rightLng, Bottom = bottomLat };
        }
    }

    /// <summary>
    /// Turns a place into a pixel of the whole map at a zoom and back; tiles are TileSize pixels.
    /// </summary>
    public abstract class PureProjection
    {
        public abstract GSize TileSize { get; }
        public abstract double Axis { get; }
        public abstract double Flattening { get; }
        public abstract GPoint FromLatLngToPixel(double lat, double lng, int zoom);
        public abstract PointLatLng FromPixelToLatLng(long x, long y, int zoom);
        public abstract GSize GetTileMatrixMinXY(int zoom);
        public abstract GSize GetTileMatrixMaxXY(int zoom);

        public virtual RectLatLng Bounds
        {
            get { return RectLatLng.FromLTRB(-180, 90, 180, -90); }
        }

        public virtual double GetGroundResolution(int zoom, double latitude)
        {
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * Axis / GetTileMatrixSizePixel(zoom).Width;
        }

        /// <summary>
        /// The size of the whole map in pixels at the zoom: its tile count times the tile size.
        /// </summary>
        public GSize GetTileMatrixSizePixel(int zoom)
        {
            GSize min = GetTileMatrixMinXY(zoom);
            GSize max = GetTileMatrixMaxXY(zoom);
            return new GSize((max.Width - min.Width + 1) * TileSize.Width, (max.Height - min.Height + 1) * TileSize.Height);
        }

        public static double Clip(double n, double minValue, double maxValue)
        {
            return Math.Min(Math.Max(n, minValue), maxValue);
        }
    }

    /// <summary>
    /// A tile image: its encoded bytes in Data.
    /// </summary>
    public class PureImage : IDisposable
    {
        public MemoryStream Data { get; set; }

        public void Dispose()
        {
            if (Data != null) Data.Dispose();
        }
    }

    /// <summary>
    /// Makes tile images from encoded bytes; bytes that are no image give null.
    /// </summary>
    public class PureImageProxy
    {
        /// <summary>
        /// Reads the stream from where it stands to its end, as System.Drawing does.
        /// </summary>
        public virtual PureImage FromStream(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            return FromArray(data.ToArray());
        }

        public virtual PureImage FromArray(byte[] data)
        {
            try
            {
                using (var image = System.Drawing.Image.FromStream(new MemoryStream(data)))
                {
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
            return new PureImage { Data = new MemoryStream(data) };
        }
    }
}

namespace GMap.NET.Projections
{
    /// <summary>
    /// Spherical ("web") Mercator on 256-pixel tiles, as OSM-style tile services use.
    /// </summary>
    public class MercatorProjection : PureProjection
    {
        public static readonly MercatorProjection Instance = new MercatorProjection();
        private const double MinLatitude = -85.05112878, MaxLatitude = 85.05112878;

        public override GSize TileSize { get { return new GSize(256, 256); } }
        public override double Axis { get { return 6378137; } }
        public override double Flattening { get { return 1.0 / 298.257223563; } }

        public override RectLatLng Bounds
        {
            get { return RectLatLng.FromLTRB(-180, MaxLatitude, 180, MinLatitude); }
        }

        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            lat = Clip(lat, MinLatitude, MaxLatitude);
            lng = Clip(lng, -180, 180);
            double x = (lng + 180) / 360;
            double sinLatitude = Math.Sin(lat * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);
            GSize size = GetTileMatrixSizePixel(zoom);
            return new GPoint((long)Clip(x * size.Width + 0.5, 0, size.Width - 1), (long)Clip(y * size.Height + 0.5, 0, size.Height - 1));
        }

        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            GSize size = GetTileMatrixSizePixel(zoom);
            double mapX = Clip(x, 0, size.Width - 1) / size.Width - 0.5;
            double mapY = 0.5 - Clip(y, 0, size.Height - 1) / size.Height;
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-mapY * 2 * Math.PI)) / Math.PI, 360 * mapX);
        }

        public override GSize GetTileMatrixMinXY(int zoom) { return new GSize(0, 0); }

        public override GSize GetTileMatrixMaxXY(int zoom)
        {
            long count = 1L << zoom;
            return new GSize(count - 1, count - 1);
        }
    }
}

namespace GMap.NET.Internals
{
    /// <summary>
    /// Downloads for the providers: through GMapProvider.WebProxy, with the provider's referer.
    /// </summary>
    public static class HttpDownload
    {
        public static byte[] Get(string url, string referer)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = MapProviders.GMapProvider.WebProxy ?? WebRequest.DefaultWebProxy;
            // This stub sends a fixed user agent, while GMap.NET sends the value of its static
            // GMapProvider.UserAgent.
            request.UserAgent = "GMap.NET stand-in";
            if (!string.IsNullOrEmpty(referer)) request.Referer = referer;
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (var data = new MemoryStream())
            {
                stream.CopyTo(data);
                return data.ToArray();
            }
        }
    }
}

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        public static string LanguageStr = "en";
        public static IWebProxy WebProxy;
        public static PureImageProxy TileImageProxy = new PureImageProxy();

        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract GMapProvider[] Overlays { get; }
        public abstract PureProjection Projection { get; }
        public abstract PureImage GetTileImage(GPoint pos, int zoom);

        public int DbId { get; protected set; }
        public int MinZoom { get; set; }
        public int? MaxZoom { get; set; } = 17;
        public RectLatLng? Area { get; set; }
        public bool InvertedAxisY { get; set; }
        public string RefererUrl { get; set; } = string.Empty;
        public string Copyright { get; set; } = string.Empty;

        /// <summary>
        /// Spreads tiles over max servers: (x + 2y) mod max.
        /// </summary>
        public static int GetServerNum(GPoint pos, int max)
        {
            return (int)(pos.X + 2 * pos.Y) % max;
        }

        protected PureImage GetTileImageUsingHttp(string url)
        {
            return TileImageProxy.FromArray(Internals.HttpDownload.Get(url, RefererUrl));
        }

        protected string GetContentUsingHttp(string url)
        {
            return Encoding.UTF8.GetString(Internals.HttpDownload.Get(url, RefererUrl));
        }
    }

    public abstract class OpenStreetMapProviderBase : GMapProvider
    {
        public readonly char[] ServerLetters = "abc".ToCharArray();

        public override PureProjection Projection
        {
            get { return Projections.MercatorProjection.Instance; }
        }
    }

    public abstract class BingMapProviderBase : GMapProvider
    {
        public string Version = "4810";

        public override GMapProvider[] Overlays
        {
            get { return new GMapProvider[] { this }; }
        }

        public override PureProjection Projection
        {
            get { return Projections.MercatorProjection.Instance; }
        }

        /// <summary>
        /// One digit a zoom level, from the coarsest: the x bit plus twice the y bit.
        /// </summary>
        public string TileXYToQuadKey(long tileX, long tileY, int levelOfDetail)
        {
            var quadKey = new StringBuilder();
            for (int i = levelOfDetail; i > 0; i--)
            {
                long mask = 1L << (i - 1);
                int digit = ((tileX & mask) != 0 ? 1 : 0) + ((tileY & mask) != 0 ? 2 : 0);
                quadKey.Append((char)('0' + digit));
            }
            return quadKey.ToString();
        }
    }
}
