/*
 * Serves Web Mercator PNG tiles from a WMTS service on top of the OpenStreetMap provider base,
 * which supplies every member not overridden here, such as the projection. The static constructor
 * creates the one shared Instance, and GetTileImage builds the URL and downloads it with the
 * inherited HTTP helper. No area or zoom limits are set in this class.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
namespace GMap.Net.MapProviders
{
    public class WMTSBKGTopPlusOpen : OpenStreetMapProviderBase
    {
        public static readonly WMTSBKGTopPlusOpen Instance;

        WMTSBKGTopPlusOpen()
        {
            // empty
        }
        static WMTSBKGTopPlusOpen()
        {
            WMTSBKGTopPlusOpen.UrlFormat = "https://sgx.geodatenzentrum.de/wmts_topplus_web_open/tile/1.0.0/web/default/WEBMERCATOR/{1}/{2}/{3}.png";
            WMTSBKGTopPlusOpen.Instance = new WMTSBKGTopPlusOpen();
        }
        public override Guid Id
        {
            get
            {
                return new Guid("B46E07D5-F400-4C24-A303-2CF8E2EE573D");
            }
        }
        public override string Name
        {
            get
            {
                return "WMTS: BKG (TopPlusOpen)";
            }
        }

        GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // The one-element array is created on the first read and reused after that.
                if(_overlays == null)
                    _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string UrlImage = this.MakeTileImageUrl(pos, zoom, string.Empty);
            return this.GetTileImageUsingHttp(UrlImage);
        }

        static readonly string UrlFormat;

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // Concatenates zoom, then Y as row, then X as column, with no padding: zoom 5, Y 10, X
            // 12 give .../WEBMERCATOR/5/10/12.png. The language argument is not used.
            return "https://sgx.geodatenzentrum.de/wmts_topplus_web_open/tile/1.0.0/web/default/WEBMERCATOR/" + zoom.ToString() + "/" + pos.Y.ToString() + "/" + pos.X.ToString() + ".png";
        }
    }
}
