/*
 * Fetches tiles from a WMTS GetTile endpoint that uses its own projection, WMTSProjectionSachsen.
 * The provider is limited to a fixed area and to zoom levels 0 to 15. MakeTileImageUrl fills the
 * zoom, row and column into a fixed query URL. GetTileImage downloads it through
 * clsFunctions.GetTileImageUsingHttp, passing the provider's proxies, eAuthType.None and empty
 * credential strings.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;

namespace GMap.Net.MapProviders
{

    public class WMTSSachsen : GMapProvider
    {

        public static WMTSSachsen Instance;
        private GMapProvider[] _overlays;
        private static string UrlFormat;

        private WMTSSachsen()
        {
            InvertedAxisY = false;
            // FromLTRB takes the left, top, right and bottom edges, so the area spans longitudes
            // 11.59 to 15.31 and latitudes 50.15 to 51.75.
            Area = RectLatLng.FromLTRB(11.592149108, 51.7459501567, 15.3101285719, 50.1535801998);
            MaxZoom = 15;
            MinZoom = 0;
        }

        static WMTSSachsen()
        {
            // {0:00} pads the zoom to two digits, so zoom 5 becomes TILEMATRIX=05; {1} is the row
            // and {2} the column.
            UrlFormat = "https://geodienste.sachsen.de/wmts_geosn_webatlas-sn/guest?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=WMTS&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_31468&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            Instance = new WMTSSachsen();
        }

        public override Guid Id
        {
            get
            {
                return new Guid("D4E3D29C-E3CB-4DEF-8E58-95E2EE47B326");
            }
        }

        public override string Name
        {
            get
            {
                return "WMTS: Sachsen";
            }
        }

        /// <summary>
        /// Built on first access; the provider serves as its own single overlay.
        /// </summary>
        public override GMapProvider[] Overlays
        {
            get
            {
                if (_overlays == null)
                    _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }

        public override PureProjection Projection
        {
            get
            {
                // Replaces the base projection with WMTSProjectionSachsen.Instance, which converts
                // positions to the tile X and Y this provider receives.
                return global::GMap.Net.GMap.NET.Projections.WMTSProjectionSachsen.Instance;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {

            string url = MakeTileImageUrl(pos, zoom, LanguageStr);


            // Unlike the other providers here, the download goes through clsFunctions, with
            // TileImageProxy and WebProxy passed along and no authentication.
            return clsFunctions.GetTileImageUsingHttp(url, TileImageProxy, WebProxy, clsFunctions.eAuthType.None, "", "", "", "");
        }

        private string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // pos.Y fills TILEROW and pos.X fills TILECOL; for example tile X 3, Y 7 at zoom 9
            // gives TILEMATRIX=09&TILEROW=7&TILECOL=3.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);

        }
    }
}
