/*
 * Serves PNG tiles for a fixed region from a second WMTS GetTile endpoint on the same host as
 * WMTSSachsenDOP, reusing that provider's projection singleton, area and zoom range. The static
 * constructor fills the template before creating the shared Instance. GetTileImage formats the URL
 * and downloads it through clsFunctions.GetTileImageUsingHttp, passing the provider-wide tile and
 * web proxy settings with authentication type None.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSSachsenDOPHybrid : GMapProvider
    {
        public static WMTSSachsenDOPHybrid Instance;

        WMTSSachsenDOPHybrid()
        {
            this.InvertedAxisY = false;
            this.Area = RectLatLng.FromLTRB(11.5850423231, 51.7463136439, 15.1035927913, 50.0532061387);
            this.MaxZoom = 15;
            this.MinZoom = 0;
        }
        static WMTSSachsenDOPHybrid()
        {
            // UrlFormat is static readonly, so it can only be assigned in this static constructor,
            // which runs once before the class is first used.
            WMTSSachsenDOPHybrid.UrlFormat = "https://geodienste.sachsen.de/wmts_geosn_dop-strassen/guest?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=dop_strassen_hybrid&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_31468&TILEMATRIX={0:00}&TILEROW={1}&TILECOL={2}";
            WMTSSachsenDOPHybrid.Instance = new WMTSSachsenDOPHybrid();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("014F1798-F61B-429F-BAFE-886806F95CE8");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Sachsen (DOP, Hybrid)";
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
            // The 00 format pads zoom: zoom 2, Y 3, X 5 give TILEMATRIX=02&TILEROW=3&TILECOL=5.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
