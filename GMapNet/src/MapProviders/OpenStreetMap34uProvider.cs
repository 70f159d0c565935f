/*
 * Supplies tiles from a fixed HTTP template addressed by zoom and tile X and Y, downloading them
 * through the base class. MakeTileImageUrl formats a server letter, the zoom and the tile
 * coordinates into UrlFormat. GetTileImage always passes the result on to the download. The static
 * constructor creates the single Instance.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;

namespace GMap.Net.MapProviders
{

    public class OpenStreetMap34uProvider : OpenStreetMapProviderBase
    {

        public static readonly OpenStreetMap34uProvider Instance;
        private GMapProvider[] _overlays;
        private static readonly string UrlFormat;

        private OpenStreetMap34uProvider() => Copyright = string.Format("© melrevik GmbH - Map data ©{0}, www.OpenStreetMap.org", DateTime.Today.Year);

        static OpenStreetMap34uProvider()
        {
            // {1}, {2} and {3} take the zoom, tile X and tile Y passed by MakeTileImageUrl.
            UrlFormat = "http://osm.mapservice.example/{1}/{2}/{3}.png";
            Instance = new OpenStreetMap34uProvider();
        }


        public override Guid Id
        {
            get
            {
                return new Guid("03EE49C4-C31D-4A81-A57E-1B78D7D51498");
            }
        }

        public override string Name
        {
            get
            {
                return "OpenStreetMap34uProvider";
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

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            return GetTileImageUsingHttp(url);
        }

        private string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // GetServerNum(pos, 3) selects the index into ServerLetters from the tile position.
            char letter = ServerLetters[GetServerNum(pos, 3)];
            return string.Format(UrlFormat, letter, zoom, pos.X, pos.Y);
        }
    }
}
