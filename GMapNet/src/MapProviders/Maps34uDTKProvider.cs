/*
 * Supplies OpenDTK-style tiles from a fixed HTTPS template, choosing one of the base class's
 * server letters for each tile. MakeTileImageUrl formats the letter, zoom and tile X and Y into
 * UrlFormat. GetTileImage passes that URL straight to the base class download without any
 * emptiness check. Instance is the one object created, by the static constructor.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;

namespace GMap.Net.MapProviders
{

    public class Maps34uDTKProvider : OpenStreetMapProviderBase
    {

        public static readonly Maps34uDTKProvider Instance;
        private GMapProvider[] _overlays;
        private static readonly string UrlFormat;

        private Maps34uDTKProvider() => Copyright = string.Format("© OpenMapTiles © OpenStreetMap contributors | ASTER, SRTM, EUDEM | © melrevik GmbH, {0}", DateTime.Today.Year);

        static Maps34uDTKProvider()
        {
            // Placeholders: {0} server letter, {1} zoom, {2} tile X, {3} tile Y.
            UrlFormat = "https://{0}.maps.mapservice.example/styles/opendtk/{1}/{2}/{3}.png";
            Instance = new Maps34uDTKProvider();
        }


        public override Guid Id
        {
            get
            {
                return new Guid("AEBE4271-4A79-4826-B451-ADF412834F9D");
            }
        }

        public override string Name
        {
            get
            {
                return "maps.mapservice.example (OpenDTK)";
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
            // and that letter fills the host part of the URL.
            char letter = ServerLetters[GMapProvider.GetServerNum(pos, 3)];
            return string.Format(UrlFormat, letter, zoom, pos.X, pos.Y);
        }


    }
}
