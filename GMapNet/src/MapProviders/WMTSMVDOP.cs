/*
 * Serves PNG tiles for a fixed region from a second WMTS GetTile endpoint on the same host as
 * WMTSMV, with the same tile matrix set and the same projection singleton. The static constructor
 * fills the template before creating the shared Instance. GetTileImage formats a URL and downloads
 * it with the inherited HTTP helper. Zooms run 0 to 14.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSMVDOP : GMapProvider
    {
        public static WMTSMVDOP Instance;

        WMTSMVDOP()
        {
            this.InvertedAxisY = false;
            // Slightly wider than WMTSMV: 10.34 to 14.7 east, 53 to 54.82 north.
            this.Area = RectLatLng.FromLTRB(10.34, 54.82, 14.7, 53);
            this.MaxZoom = 14;
            this.MinZoom = 0;
        }
        static WMTSMVDOP()
        {
            WMTSMVDOP.UrlFormat = "http://www.geodaten-mv.de/dienste/dop_wmts/service?service=WMTS&version=1.0.0&REQUEST=GetTile&LAYER=mv_dop&STYLE=default&FORMAT=image/png&TILEMATRIXSET=ETRS89UTM33&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            WMTSMVDOP.Instance = new WMTSMVDOP();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("1EE31E50-E725-45FC-8772-475FF5213CBB");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Mecklenburg-Vorpommern (DOP)";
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
            // {0:00} pads zoom, row is Y and column is X: zoom 4, Y 7, X 9 give
            // TILEMATRIX=04&TILEROW=7&TILECOL=9.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
