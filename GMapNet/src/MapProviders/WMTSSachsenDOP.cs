/*
 * Serves PNG tiles for a fixed region from a WMTS GetTile endpoint taking tile matrix, row and
 * column as query parameters. The static constructor sets the template before creating the shared
 * Instance. GetTileImage builds the URL with MakeTileImageUrl and fetches it through
 * clsFunctions.GetTileImageUsingHttp with the provider-wide proxies and authentication type None.
 * Its projection singleton, area and 0 to 15 zoom range match WMTSSachsenDOPHybrid.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSSachsenDOP : GMapProvider
    {
        public static WMTSSachsenDOP Instance;

        WMTSSachsenDOP()
        {
            this.InvertedAxisY = false;
            // Left, top, right, bottom: about 11.59 to 15.10 east and 50.05 to 51.75 north.
            this.Area = RectLatLng.FromLTRB(11.5850423231, 51.7463136439, 15.1035927913, 50.0532061387);
            this.MaxZoom = 15;
            this.MinZoom = 0;
        }
        static WMTSSachsenDOP()
        {
            WMTSSachsenDOP.UrlFormat = "https://geodienste.sachsen.de/wmts_geosn_dop-rgb/guest?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=sn_dop_020&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_31468&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            WMTSSachsenDOP.Instance = new WMTSSachsenDOP();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("91298838-4CD1-4EE7-9423-4E4B480B6127");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Sachsen (DOP)";
            }
        }

        GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // Created on first read and kept, so the same array comes back each time.
                if(_overlays == null)
                    _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }

        public override PureProjection Projection
        {
            get
            {
                return Net.GMap.NET.Projections.WMTSProjectionSachsenDOP.Instance;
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
            // Zoom 6, Y 22, X 31 give TILEMATRIX=06&TILEROW=22&TILECOL=31. The language argument
            // is not referenced.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
