/*
 * Serves tiles for a fixed region from a WMTS service addressed by a plain URL path rather than
 * query parameters. The static constructor sets the path template and then creates the shared
 * Instance. GetTileImage formats the URL through MakeTileImageUrl and downloads it with the
 * inherited HTTP helper. It declares zooms 0 to 16 on its own projection singleton.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{

    // Exampel Tile: https://www.wmts.nrw.de/geobasis/wmts_nw_dop/tiles/nw_dop/EPSG_25832_16/03/5632/3433

    public class WMTSNRWDOP : GMapProvider
    {
        public static WMTSNRWDOP Instance;

        WMTSNRWDOP()
        {
            this.InvertedAxisY = false;
            // Left, top, right, bottom: about 5.53 to 9.68 east and 50.27 to 52.57 north.
            this.Area = RectLatLng.FromLTRB(5.532200974503678, 52.57192795134163, 9.683550865862706, 50.265130303028236);
            this.MaxZoom = 16;
            this.MinZoom = 0;           
        }
        static WMTSNRWDOP()
        {
            // The template takes arguments in the order zoom, Y, X but writes the path as
            // zoom/X/Y, with zoom padded to two digits.
            WMTSNRWDOP.UrlFormat = "https://www.wmts.nrw.de/geobasis/wmts_nw_dop/tiles/nw_dop/EPSG_25832_16/{0:00}/{2}/{1}";
            WMTSNRWDOP.Instance = new WMTSNRWDOP();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("95ADE883-F043-43AD-9B93-0C4DDF511565");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: Nordrhein-Westfalen (DOP)";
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
                return Net.GMap.NET.Projections.WMTSProjectionNRW.Instance;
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
            // Zoom 10, Y 200, X 150 give .../EPSG_25832_16/10/150/200, with no file extension.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
    }
}
