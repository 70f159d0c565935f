/*
 * Fetches WMTS tiles by filling a URL template with zoom, row and column. It hands that URL, an
 * optional overlay URL and the credentials to clsFunctions.GetTileImageUsingHttp, which returns
 * the tile. As in the WMS provider, the geometry properties forward to a WMTSProjection that is
 * also the provider's Projection, and the properties marked Serialize hold the settings.
 * Credentials come first from per-URL stored settings keyed by the template, and second from the
 * serialized fields.
 */
using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using DotSpatial.Serialization;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
using GMap.Net.GMap.NET.Projections;
using GMap.Net.MapProviders;

namespace GMap.Net.MapProviders
{
    [Serializable()]
    public class WMTSProvider : GMapProvider
    {
        private Guid _Id = Guid.NewGuid();
        private string _Name = "";
        private string _Username = "";
        private string _Password = "";
        /// <summary>
        /// Passed unchanged to the HTTP helper with each tile request.
        /// </summary>
        private string _AccessToken = "";
        private clsFunctions.eAuthType _AuthType = clsFunctions.eAuthType.None;
        private GMapProvider[] _Overlays = null;
        private WMTSProjection _Projection = null;
        /// <summary>
        /// Composite format string where {0} is the zoom, {1} the row and {2} the column.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _UrlFormat = "";
        /// <summary>
        /// Second template with the same placeholders; blank means no overlay URL is sent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _UrlFormatOverlay = "";


        public WMTSProvider(string ID, string Name)
        {
            _Id = Guid.Parse(ID);
            _Name = Name;

            _Projection = new WMTSProjection();

            using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
            {
                // Same derivation as in the WMS provider: the first four bytes of the SHA-1 hash
                // of the Guid, as a non-negative Int32.
                DbId = Math.Abs(BitConverter.ToInt32(sha.ComputeHash(_Id.ToByteArray()), 0));
            }
        }

        public WMTSProvider()
        {
            // DbId is not set here; it is derived when GMapProviderId is assigned.
            _Projection = new WMTSProjection();
        }

        [Serialize("UrlFormat")]
        public string UrlFormat
        {
            get => _UrlFormat;
            set => _UrlFormat = value;
        }

        [Serialize("UrlFormatOverlay")]
        public string UrlFormatOverlay
        {
            get => _UrlFormatOverlay;
            set => _UrlFormatOverlay = value;
        }

        public override Guid Id
        {
            get
            {
                // An empty Guid is swapped for a new one that is then kept.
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

        [Serialize("GMapProviderMaxZoom")]
        public int GMapProviderMaxZoom
        {
            get
            {
                return (int)MaxZoom;
            }
            set
            {
                MaxZoom = value;
            }
        }

        [Serialize("GMapProviderID")]
        public string GMapProviderId
        {
            get
            {
                if (_Id == Guid.Empty) _Id = Guid.NewGuid();
                return _Id.ToString();
            }
            set
            {
                // Parsing throws for text that is not a Guid; a valid ID also recomputes DbId.
                _Id = Guid.Parse(value);

                using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
                {
                    DbId = Math.Abs(BitConverter.ToInt32(sha.ComputeHash(_Id.ToByteArray()), 0));
                }
            }
        }

        [Serialize("GMapProviderName")]
        public string GMapProviderName
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public override GMapProvider[] Overlays
        {
            get
            {
                // The overlay list holds only this provider and is created on first read.
                if (_Overlays == null) _Overlays = new GMapProvider[] { this };
                return _Overlays;
            }
        }

        public override PureProjection Projection
        {
            get
            {
                return _Projection;
            }
        }

        [Serialize("AuthType")]
        public clsFunctions.eAuthType AuthType
        {
            get => _AuthType;
            set => _AuthType = value;
        }
        [Serialize("Username")]
        public string Username
        {
            get => _Username;
            set => _Username = value;
        }
        [Serialize("Password")]
        public string Password
        {
            get => _Password;
            set => _Password = value;
        }
        [Serialize("AccessToken")]
        public string AccessToken
        {
            get => _AccessToken;
            set => _AccessToken = value;
        }
        /// <summary>
        /// These properties pass straight through to _Projection, the same object that Projection
        /// returns.
        /// </summary>
        [Serialize("MinLatitude")]
        public double MinLatitude
        {
            get => _Projection.MinLatitude;
            set => _Projection.MinLatitude = value;
        }
        [Serialize("MaxLatitude")]
        public double MaxLatitude
        {
            get => _Projection.MaxLatitude;
            set => _Projection.MaxLatitude = value;
        }
        [Serialize("MinLongitude")]
        public double MinLongitude
        {
            get => _Projection.MinLongitude;
            set => _Projection.MinLongitude = value;
        }
        [Serialize("MaxLongitude")]
        public double MaxLongitude
        {
            get => _Projection.MaxLongitude;
            set => _Projection.MaxLongitude = value;
        }
        [Serialize("OriginX")]
        public double OriginX
        {
            get => _Projection.OriginX;
            set => _Projection.OriginX = value;
        }
        [Serialize("OriginY")]
        public double OriginY
        {
            get => _Projection.OriginY;
            set => _Projection.OriginY = value;
        }
        [Serialize("Proj4")]
        public string Proj4
        {
            get => _Projection.Proj4;
            set => _Projection.Proj4 = value;
        }
        [Serialize("TileSizeHeight")]
        public int TileSizeHeight
        {
            get => _Projection.TileSizeHeight;
            set => _Projection.TileSizeHeight = value;
        }
        [Serialize("TileSizeWidth")]
        public int TileSizeWidth
        {
            get => _Projection.TileSizeWidth;
            set => _Projection.TileSizeWidth = value;
        }
        [Serialize("ScaleDenominator")]
        public double[] ScaleDenominator
        {
            get => _Projection.ScaleDenominator;
            set => _Projection.ScaleDenominator = value;
        }
        /// <summary>
        /// Not serialized; its length caps the zoom used in both URLs.
        /// </summary>
        public GSize[] MatrixSize
        {
            get => _Projection.MatrixSize;
            set => _Projection.MatrixSize = value;
        }
        public string UsernameIntern
        {
            get
            {
                // Settings saved under WMTS-Credentials for the trimmed lower-case UrlFormat take
                // priority; an empty entry falls back to Username.
                string s = clsFunctions.Get34uFormSetting("WMTS-Credentials", UrlFormat.Trim().ToLower(), "Username", "");
                if (s != "") return s;

                return Username;
            }
            set
            {
                clsFunctions.Save34uFormSetting("WMTS-Credentials", UrlFormat.Trim().ToLower(), "Username", value);
            }
        }
        public string PasswordIntern
        {
            get
            {
                // A stored password is decrypted first; otherwise the serialized Password is
                // decrypted, and if that yields blank the field is cleared and an empty string is
                // returned.
                string s = clsFunctions.Get34uFormSetting("WMTS-Credentials", UrlFormat.Trim().ToLower(), "Password", "");

                if (s.Trim() != "") return clsFunctions.Decrypt(s);
                if (Password.Trim() != "")
                {
                    s = clsFunctions.Decrypt(Password.Trim());
                    if (s.Trim() != "") return s;
                    _Password = "";
                }

                return _Password;
            }
            set
            {
                clsFunctions.Save34uFormSetting("WMTS-Credentials", UrlFormat.Trim().ToLower(), "Password", clsFunctions.Encrypt(value));
            }
        }
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = "";
            string urlOverlay = "";

            // Clamping here makes both URLs use the last matrix level for deeper zooms, e.g. zoom
            // 19 with 18 levels gives 17.
            if (zoom >= MatrixSize.Length) zoom = (MatrixSize.Length - 1);

            url = MakeTileImageUrl(pos, zoom, LanguageStr);
            urlOverlay = MakeTileImageUrlOverlay(pos, zoom, LanguageStr);

            // An empty urlOverlay is passed when no overlay template is set.
            return clsFunctions.GetTileImageUsingHttp(url, TileImageProxy, WebProxy, AuthType, UsernameIntern, PasswordIntern, urlOverlay, AccessToken);
        }

        private string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            if (zoom >= MatrixSize.Length) zoom = (MatrixSize.Length - 1);
            
            // Example: the template "tiles/{0}/{1}/{2}.png" with zoom 5, pos.Y 10 and pos.X 20
            // gives "tiles/5/10/20.png".
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }
        private string MakeTileImageUrlOverlay(GPoint pos, int zoom, string language)
        {
            // Returns an empty string for a blank template before any formatting, so no overlay is
            // requested.
            if (UrlFormatOverlay.Trim() == "") return "";

            if (zoom >= MatrixSize.Length) zoom = (MatrixSize.Length - 1);
            
            return string.Format(UrlFormatOverlay, zoom, pos.Y, pos.X);
        }
    }
}
