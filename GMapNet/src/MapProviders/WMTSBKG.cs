/*
 * Serves PNG map tiles for a fixed region from a WMTS service whose URL path carries zoom, row and
 * column. The static constructor sets the URL template and then creates the one shared Instance.
 * GetTileImage turns a tile position and zoom into a URL through MakeTileImageUrl and downloads it
 * with the inherited HTTP helper. The provider returns its own projection singleton, declares an
 * area and zooms 0 to 15, and lists itself as its only overlay.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSBKG : GMapProvider
    {
        public static WMTSBKG Instance;

        WMTSBKG()
        {
            this.InvertedAxisY = false;
            // Arguments run left longitude, top latitude, right longitude, bottom latitude: about
            // 5.43 to 15.79 east and 46.97 to 55.18 north.
            this.Area = RectLatLng.FromLTRB(5.42587260523, 55.1764096793, 15.7908768234, 46.9672880527);
            this.MaxZoom = 15;
            this.MinZoom = 0;
        }
        static WMTSBKG()
        {
            WMTSBKG.UrlFormat = "http://sg.geodatenzentrum.de/wmts_webatlasde/tile/1.0.0/webatlasde/default/DE_EPSG_25832_ADV/{1}/{3}/{2}.png";
            WMTSBKG.Instance = new WMTSBKG();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("01384293-60A9-4E6B-8C14-BC9CB8601EC1");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: BKG (WebAtlasDE)";
            }
        }

        GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // Built on first read and cached, so every later read returns the same one-element
                // array.
                if(_overlays == null)
                    _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }

        public override PureProjection Projection
        {
            get
            {
                return Net.GMap.NET.Projections.WMTSProjectionBKG.Instance;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string UrlImage = this.MakeTileImageUrl(pos, zoom, GMapProvider.LanguageStr);
            return this.GetTileImageUsingHttp(UrlImage);
        }

        static readonly string UrlFormat;

        /// <summary>
        /// The URL is UrlFormat filled in the order zoom, row, column, with no zero padding.
        /// Zoom 5, Y 10 and X 12 give .../5/10/12.png. The language argument does not affect the
        /// result.
        /// </summary>
        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            return string.Format(UrlFormat, language, zoom, pos.X, pos.Y);
        }
    }
}
