/*
 * Serves PNG tiles for a fixed region from a WMTS GetTile endpoint that takes tile matrix, row and
 * column as query parameters. The static constructor sets the URL template, then creates the one
 * shared Instance. GetTileImage formats the URL and downloads it through
 * clsFunctions.GetTileImageUsingHttp with the provider-wide tile and web proxy settings and no
 * authentication. Zooms run 0 to 20 on this provider's own projection singleton.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSBrandenburg : GMapProvider
    {
        public static WMTSBrandenburg Instance;

        WMTSBrandenburg()
        {
            this.InvertedAxisY = false;
            // Left, top, right, bottom: about 11.15 to 15.39 east and 51.26 to 53.61 north.
            this.Area = RectLatLng.FromLTRB(11.1527687958, 53.6094043366, 15.3929779593, 51.2635170114);
            this.MaxZoom = 20;
            this.MinZoom = 0;
        }
        static WMTSBrandenburg()
        {
            // UrlFormat is static readonly, so only this static constructor can assign it.
            WMTSBrandenburg.UrlFormat = "https://isk.geobasis-bb.de/mapproxy/dtk10farbe_wmts/service?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=bb_dtk10_farbe&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_25833&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            WMTSBrandenburg.Instance = new WMTSBrandenburg();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("62100076-0525-4881-A137-1A72DF733084");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Brandenburg (DTK 10)";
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
                return Net.GMap.NET.Projections.WMTSProjectionBrandenburg.Instance;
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
            // {0:00} pads zoom to two digits, Y fills TILEROW and X fills TILECOL: zoom 7, Y 300,
            // X 412 give TILEMATRIX=07&TILEROW=300&TILECOL=412. The language argument has no
            // placeholder.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
