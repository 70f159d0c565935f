/*
 * Fetches online tiles by filling the UrlFormat template with the zoom and tile coordinates and
 * downloading the resulting URL. GetTileImage first uses clsFunctions.GetTileImageUsingHttp, and
 * once that returns null the provider switches permanently to the base class GetTileImageUsingHttp
 * for all later tiles. The guid passed to the constructor becomes Id and also seeds DbId.
 */
using System;
using GMap.NET;
using GMap.NET.Projections;
using GMap.NET.Internals;
using GMap.NET.MapProviders;

namespace GMap.Net.MapProviders
{
    public class OSMProvider : OpenStreetMapProviderBase
    {
        private Guid _Id = Guid.NewGuid();
        private string _Name = "";
        /// <summary>
        /// Set when the helper download returns null; nothing resets it.
        /// </summary>
        private bool _UseGetImageIntern = false;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _UrlFormat = "";
        public string UrlFormat
        {
            get
            {
                return _UrlFormat;
            }

            set
            {
                _UrlFormat = value;
            }
        }

        /// <summary>
        /// Guid.Parse throws FormatException if ID is not a guid string; DbId is the first four
        /// bytes of the guid's SHA-1, made non-negative.
        /// </summary>
        public OSMProvider(string ID, string Name)
        {
            _Id = Guid.Parse(ID);
            _Name = Name;
            using (System.Security.Cryptography.SHA1CryptoServiceProvider csp = new System.Security.Cryptography.SHA1CryptoServiceProvider())
                DbId = Math.Abs(BitConverter.ToInt32(csp.ComputeHash(_Id.ToByteArray()), 0));
        }
        public override Guid Id
        {
            get
            {
                if (_Id == Guid.Empty) _Id = Guid.NewGuid();
                return _Id;
            }
        }
        public override string Name
        {
            get
            {
                return _Name;
            }
        }

        GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                if (_overlays == null) _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);
            PureImage returnImage = null;
            // The request is sent through the shared GMapProvider.WebProxy with no authentication
            // and no credentials.
            if (!_UseGetImageIntern) returnImage = clsFunctions.GetTileImageUsingHttp(url, TileImageProxy, GMapProvider.WebProxy, clsFunctions.eAuthType.None, "", "", "", "");
            if (returnImage == null)
            {
                _UseGetImageIntern = true;
                returnImage = GetTileImageUsingHttp(url);
            }
            return returnImage;
        }
        /// <summary>
        /// Replaces both numbered and letter placeholders, e.g. a template ending /{z}/{x}/{y}.png
        /// with zoom 5, X 17 and Y 10 ends /5/17/10.png; {0:00} also receives the unpadded zoom.
        /// </summary>
        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string url = UrlFormat;

            url = url.Replace("{0}", zoom.ToString());
            url = url.Replace("{0:00}", zoom.ToString());
            url = url.Replace("{1}", pos.X.ToString());
            url = url.Replace("{2}", pos.Y.ToString());

            url = url.Replace("{x}", pos.X.ToString());
            url = url.Replace("{X}", pos.X.ToString());
            url = url.Replace("{y}", pos.Y.ToString());
            url = url.Replace("{Y}", pos.Y.ToString());
            url = url.Replace("{z}", zoom.ToString());
            url = url.Replace("{Z}", zoom.ToString());

            return url;
        }
    }
}
