/*
 * Serves PNG tiles for a fixed region from a WMTS GetTile endpoint addressed by tile matrix, row
 * and column in the query string. After the static constructor sets the template and creates the
 * shared Instance, GetTileImage builds each URL with MakeTileImageUrl and fetches it through
 * clsFunctions.GetTileImageUsingHttp. That call passes the provider-wide proxies and
 * authentication type None. The provider uses its own projection singleton and zooms 0 to 20.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSBrandenburgDOP : GMapProvider
    {
        public static WMTSBrandenburgDOP Instance;

        WMTSBrandenburgDOP()
        {
            this.InvertedAxisY = false;
            // Left, top, right, bottom: about 11.15 to 14.84 east and 51.26 to 53.61 north.
            this.Area = RectLatLng.FromLTRB(11.1527687958, 53.6099294393, 14.8390475065, 51.2635170114);
            this.MaxZoom = 20;
            this.MinZoom = 0;
        }
        static WMTSBrandenburgDOP()
        {
            WMTSBrandenburgDOP.UrlFormat = "https://isk.geobasis-bb.de/mapproxy/dop20c_wmts/service?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=bebb_dop20c&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_25833&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            WMTSBrandenburgDOP.Instance = new WMTSBrandenburgDOP();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("B55F9B1D-5431-434E-9534-6FC26B81E54C");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Brandenburg (DOP)";
            }
        }

        GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                if(_overlays == null)
                    _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }

        public override PureProjection Projection
        {
            get
            {
                return Net.GMap.NET.Projections.WMTSProjectionBrandenburgDOP.Instance;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string UrlImage = this.MakeTileImageUrl(pos, zoom, GMapProvider.LanguageStr);
            return clsFunctions.GetTileImageUsingHttp(UrlImage, GMapProvider.TileImageProxy, GMapProvider.WebProxy, clsFunctions.eAuthType.None, "", "", "", "");
        }

        static readonly string UrlFormat;

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // Zoom is padded to two digits by {0:00}, so zoom 3, Y 41, X 18 give
            // TILEMATRIX=03&TILEROW=41&TILECOL=18, while zoom 12 stays 12. The language argument
            // has no placeholder.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
