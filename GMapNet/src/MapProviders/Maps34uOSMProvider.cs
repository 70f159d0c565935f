/*
 * Supplies OSM-style tiles from a fixed HTTPS template, choosing one of the base class's server
 * letters for each tile. MakeTileImageUrl formats the letter, zoom and tile X and Y into
 * UrlFormat. GetTileImage hands that URL to the base class download without an emptiness check.
 * The static constructor creates the single Instance.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;

namespace GMap.Net.MapProviders
{

    public class Maps34uOSMProvider : OpenStreetMapProviderBase
    {

        public static readonly Maps34uOSMProvider Instance;
        private GMapProvider[] _overlays;
        private static readonly string UrlFormat;

        private Maps34uOSMProvider() => Copyright = string.Format("© OpenMapTiles © OpenStreetMap contributors | ASTER, SRTM, EUDEM | © melrevik GmbH, {0}", DateTime.Today.Year);

        static Maps34uOSMProvider()
        {
            // Placeholders: {0} server letter, {1} zoom, {2} tile X, {3} tile Y.
            UrlFormat = "https://{0}.maps.mapservice.example/styles/osm/{1}/{2}/{3}.png";
            Instance = new Maps34uOSMProvider();
        }


        public override Guid Id
        {
            get
            {
                return new Guid("3530A55D-3B96-442D-ADE5-6A569DA2C871");
            }
        }

        public override string Name
        {
            get
            {
                return "maps.mapservice.example (OSM)";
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
            string url = MakeTileImageUrl(pos, zoom);

            return GetTileImageUsingHttp(url);
        }

        private string MakeTileImageUrl(GPoint pos, int zoom)
        {
            // GetServerNum(pos, 3) chooses the index into ServerLetters from the tile position,
            // and that letter becomes the host prefix.
            char letter = ServerLetters[GMapProvider.GetServerNum(pos, 3)];
            return string.Format(UrlFormat, letter, zoom, pos.X, pos.Y);
        }


    }
}
