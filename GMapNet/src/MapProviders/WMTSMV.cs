/*
 * Serves PNG tiles for a fixed region from a WMTS GetTile endpoint whose query string carries tile
 * matrix, row and column. The static constructor sets the template and then the shared Instance.
 * GetTileImage formats the URL through MakeTileImageUrl and downloads it with the inherited HTTP
 * helper. The projection singleton returned here is also returned by WMTSMVDOP.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSMV : GMapProvider
    {
        public static WMTSMV Instance;

        WMTSMV()
        {
            this.InvertedAxisY = false;
            // Spans 10.65 to 14.5 east and 53 to 54.7 north, given as left, top, right, bottom.
            this.Area = RectLatLng.FromLTRB(10.65, 54.7, 14.5, 53);
            this.MaxZoom = 15;
            this.MinZoom = 0;
        }
        static WMTSMV()
        {
            WMTSMV.UrlFormat = "http://www.geodaten-mv.de/dienste/webatlasde_wmts?service=WMTS&version=1.0.0&REQUEST=GetTile&LAYER=WebAtlasDE_MV_farbe&STYLE=default&FORMAT=image/png&TILEMATRIXSET=ETRS89UTM33&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            WMTSMV.Instance = new WMTSMV();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("3B893DBE-39E2-44B0-B6D4-2852D9D45221");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Mecklenburg-Vorpommern";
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
                return Net.GMap.NET.Projections.WMTSProjectionMV.Instance;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string UrlImage = this.MakeTileImageUrl(pos, zoom, GMapProvider.LanguageStr);
            return this.GetTileImageUsingHttp(UrlImage);
        }

        static readonly string UrlFormat;

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // Zoom 9, Y 120, X 75 give TILEMATRIX=09&TILEROW=120&TILECOL=75. The language argument
            // is ignored.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
