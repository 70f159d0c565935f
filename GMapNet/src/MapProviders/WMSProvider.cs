/*
 * Fetches map tiles from a WMS server by turning a tile position and zoom into a GetMap request
 * with a bounding box, then returns the picture as a PNG tile. Most geometry settings live in a
 * WMTSProjection instance that the provider also exposes as its Projection, so the tile arithmetic
 * in GetTileImage reads the same values the map uses. The properties marked Serialize hold the
 * provider's settings. The credentials actually sent come from per-URL stored settings first and
 * from the serialized fields second. Extra layers listed in MergeLayers are requested one by one
 * and drawn over the main image before it is encoded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;
using DotSpatial.Serialization;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
using GMap.Net.GMap.NET.Projections;
using GMap.Net.MapProviders;

namespace GMap.Net.MapProviders
{
	public class WMSProvider : GMapProvider
	{
        /// <summary>
        /// Starts as a random Guid; the constructor taking an ID and the GMapProviderId setter
        /// replace it and derive DbId from it.
        /// </summary>
        private Guid _Id = Guid.NewGuid();
        private string _Name = "";
        private string _Username = "";
        private string _Password = "";
        private clsFunctions.eAuthType _AuthType = clsFunctions.eAuthType.None;
        private GMapProvider[] _Overlays = null;
        private WMTSProjection _Projection = null;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Styles = "";
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _UseTransparent = false;
        /// <summary>
        /// Win32 colour value, as read by ColorTranslator.FromWin32, that is made transparent in
        /// every fetched image; 0 turns the colour key off.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _Transparent = 0;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _BasisURL = "";
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Layer = "";
        /// <summary>
        /// Comma-separated layer names; each one is fetched as a separate GetMap request and drawn
        /// over the main layer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _MergeLayers = "";
        /// <summary>
        /// Extra colour key applied only to merge-layer images, 0 meaning none.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _MergeLayersTransparent = 0;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _SRS = "";
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Format = "image/jpeg";

        public WMSProvider(string ID, string Name)
        {
            // Guid.Parse throws for text that is not a Guid, so a bad ID makes construction fail.
            _Id = Guid.Parse(ID);
            _Name = Name;

            _Projection = new WMTSProjection();

            using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
            {
                // DbId is the first four bytes of the SHA-1 hash of the Guid's bytes, read as an
                // Int32 and made non-negative, so the same ID always yields the same DbId.
                DbId = Math.Abs(BitConverter.ToInt32(sha.ComputeHash(_Id.ToByteArray()), 0));
            }
        }

        /// <summary>
        /// Keeps the random _Id from the field initializer; DbId is not set in this constructor,
        /// only in the other one and in the GMapProviderId setter.
        /// </summary>
        public WMSProvider()
        {
            _Projection = new WMTSProjection();
        }

        /// <summary>
        /// Exposes the base MaxZoom as an int for serialization; the getter casts it.
        /// </summary>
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
                // An empty Guid is replaced with a fresh one and stored, so later reads return the
                // same value.
                if (_Id == Guid.Empty) _Id = Guid.NewGuid();
                return _Id.ToString();
            }
            set
            {
                // Setting the ID recomputes DbId the same way as the constructor, keeping the two
                // in step.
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

        [Serialize("Styles")]
        public string Styles
        {
            get => _Styles;
            set => _Styles = value;
        }

        [Serialize("UseTransparent")]
        public bool UseTransparent
        {
            get => _UseTransparent;
            set => _UseTransparent = value;
        }

        [Serialize("Transparent")]
        public int Transparent
        {
            get => _Transparent;
            set => _Transparent = value;
        }

        [Serialize("BasisURL")]
        public string BasisURL
        {
            get => _BasisURL;
            set => _BasisURL = value;
        }

        [Serialize("Layer")]
        public string Layer
        {
            get => _Layer;
            set => _Layer = value;
        }

        [Serialize("MergeLayers")]
        public string MergeLayers
        {
            get => _MergeLayers;
            set => _MergeLayers = value;
        }

        [Serialize("MergeLayersTransparent")]
        public int MergeLayersTransparent
        {
            get => _MergeLayersTransparent;
            set => _MergeLayersTransparent = value;
        }

        [Serialize("SRS")]
        public string SRS
        {
            get => _SRS;
            set => _SRS = value;
        }

        [Serialize("Format")]
        public string Format
        {
            get => _Format;
            set => _Format = value;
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

        public override GMapProvider[] Overlays
        {
            get
            {
                // Built on first read as a one-element array holding this provider, so the overlay
                // list contains only this provider.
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

        /// <summary>
        /// This and the following properties read and write the shared _Projection directly, so a
        /// value set here is what GetTileImage and the projection see next.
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
        /// Unlike its neighbours it has no Serialize attribute; its length sets the highest zoom
        /// index GetTileImage will request.
        /// </summary>
        public GSize[] MatrixSize
        {
            get => _Projection.MatrixSize;
            set => _Projection.MatrixSize = value;
        }
        private string UsernameIntern
        {
            get
            {
                // A value stored under WMS-Credentials, keyed by the trimmed lower-case BasisURL,
                // wins over the serialized Username; an empty stored value falls back to it.
                string s = clsFunctions.Get34uFormSetting("WMS-Credentials", BasisURL.Trim().ToLower(), "Username", "");
                if (s != "") return s;

                return Username;
            }
            set
            {
                clsFunctions.Save34uFormSetting("WMS-Credentials", BasisURL.Trim().ToLower(), "Username", value);
            }
        }
        private string PasswordIntern
        {
            get
            {
                // Lookup order: a stored value for this URL, decrypted; else the serialized
                // Password, decrypted; if that decrypts to blank the field is cleared and an empty
                // string is returned. A blank Password is returned as it stands.
                string s = clsFunctions.Get34uFormSetting("WMS-Credentials", BasisURL.Trim().ToLower(), "Password", "");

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
                // Only the encrypted form is written to the settings store, matching the Decrypt
                // in the getter.
                clsFunctions.Save34uFormSetting("WMS-Credentials", BasisURL.Trim().ToLower(), "Password", clsFunctions.Encrypt(value));
            }
        }
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            Image imgMain = null, img = null;
            Stream stmData = null, stmMerge = null;
            PureImage pImg;
            Graphics grph = null;
            Bitmap imgBitMap = null;
            string[] vars;
            string sURLMerge = "";
            StringBuilder sbURL = new StringBuilder();
            double dScaleDenominator = 0, dWidth = 0, dHeight = 0;
            double dMinLongitude = 0, dMaxLongitude = 0, dMinLatitude = 0, dMaxLatitude = 0;

            // Zooms past the last MatrixSize entry are clamped to it, e.g. 5 entries and zoom 7
            // give index 4; ScaleDenominator must have an entry at that index too.
            if (zoom >= MatrixSize.Length) zoom = (MatrixSize.Length - 1);
            dScaleDenominator = ScaleDenominator[zoom];
            
            // Ground width and height of one tile, taking 0.28 mm per pixel. For example, 256 px ×
            // 0.00028 × 10000 gives 716.8 units.
            dWidth = TileSizeWidth * 0.00028 * dScaleDenominator;
            dHeight = TileSizeHeight * 0.00028 * dScaleDenominator;

            // Columns count eastward from OriginX and rows southward from OriginY. With OriginX 0,
            // a tile width of 716.8 and pos.X 3, the box spans 2150.4 to 2867.2.
            dMinLongitude = OriginX + (pos.X * dWidth);
            dMaxLongitude = dMinLongitude + dWidth;

            dMaxLatitude = OriginY - (pos.Y * dHeight);
            dMinLatitude = dMaxLatitude - dHeight;
            
            // Bildanfrage aufbauen
            sbURL.Append(BasisURL);
            // A separator is added only when the base URL doesn't already end in '&', since the
            // base URL carries its own query parameters such as the version.
            if (!BasisURL.EndsWith("&")) sbURL.Append("&");

            sbURL.Append("REQUEST=GetMap&");
            sbURL.Append("LAYERS=" + Layer + "&");

            sbURL.Append("BBOX=");
            // ToString uses the current culture, so a decimal comma is turned into the dot the
            // request expects.
            sbURL.Append(dMinLongitude.ToString().Replace(",", ".") + ",");
            sbURL.Append(dMinLatitude.ToString().Replace(",", ".") + ",");
            sbURL.Append(dMaxLongitude.ToString().Replace(",", ".") + ",");
            sbURL.Append(dMaxLatitude.ToString().Replace(",", ".") + "&");

            sbURL.Append("WIDTH=" + TileSizeWidth.ToString() + "&");
            sbURL.Append("HEIGHT=" + TileSizeHeight.ToString() + "&");
            sbURL.Append("FORMAT=" + Format + "&");
            // The version text in BasisURL, compared case-insensitively, chooses CRS for 1.3 and
            // SRS for 1.1; with neither present no reference system is sent.
            if (BasisURL.ToLower().Contains("Version=1.3".ToLower())) sbURL.Append("CRS=" + SRS + "&");
            if (BasisURL.ToLower().Contains("Version=1.1".ToLower())) sbURL.Append("SRS=" + SRS + "&");
            sbURL.Append("TRANSPARENT=" + (UseTransparent ? "True" : "False"));
            if (Styles.Trim() != "") sbURL.Append("&STYLES=" + Styles.Trim());
            // The tick count makes each request URL distinct, so a cached reply for the same box
            // is not reused.
            sbURL.Append("&T=" + DateTime.Now.Ticks.ToString());
            
            string sURL = sbURL.ToString();

            // Versuch auslesen
            IWebProxy WebProxy = GMapProvider.WebProxy;
            string sResult = "";

            // UsernameIntern and PasswordIntern are read on each call, so a change in stored
            // credentials takes effect on the next tile.
            stmData = clsFunctions.GetStreamFromURL(sURL, WebProxy, ref sResult, AuthType, UsernameIntern, PasswordIntern, "");

            // No stream means no tile: null is returned before any image work.
            if (stmData == null) return null;

            imgMain = Image.FromStream(stmData);

            // The colour key is applied to the main image before merging; the cast to Bitmap
            // relies on the server returning a raster image.
            if (Transparent != 0)
            {
                imgBitMap = (System.Drawing.Bitmap)imgMain;
                if (Transparent != 0) imgBitMap.MakeTransparent(ColorTranslator.FromWin32(Transparent));
                imgMain = imgBitMap;
            }

            // ggf. Mergelayer holen
            if (MergeLayers.Trim() != "")
            {
                // A palette image gives no Graphics, so the layers are drawn onto a copy of the
                // same size, which new Bitmap(Image) makes as 32-bit ARGB.
                imgMain = new Bitmap(imgMain);
                grph = Graphics.FromImage(imgMain);

                vars = MergeLayers.Split(new char[] { ',' });
                foreach (string sName in vars)
                {
                    // Each merge request is the main URL with only the LAYERS value swapped, so
                    // box, size, format, style and tick count stay identical. The "&LAYERS=" match
                    // works because "REQUEST=GetMap&" always precedes it. Names are used
                    // untrimmed.
                    sURLMerge = sbURL.ToString().Replace("&LAYERS=" + Layer, "&LAYERS=" + sName);
                    WebProxy = GMapProvider.WebProxy;
                    sResult = "";

                    stmMerge = clsFunctions.GetStreamFromURL(sURLMerge, WebProxy, ref sResult, AuthType, UsernameIntern, PasswordIntern, "");
                    // A merge layer that cannot be fetched is skipped, and the tile is still
                    // returned with the other layers.
                    if (stmMerge != null)
                    {
                        img = Image.FromStream(stmMerge);
                        imgBitMap = (System.Drawing.Bitmap)img;

                        if (Transparent != 0) imgBitMap.MakeTransparent(ColorTranslator.FromWin32(Transparent));
                        // Both the main colour key and the merge-specific one are made
                        // transparent, so only the merge layer's remaining pixels cover the main
                        // image.
                        if (MergeLayersTransparent != 0) imgBitMap.MakeTransparent(ColorTranslator.FromWin32(MergeLayersTransparent));

                        // Drawn at the top-left at its own size; a merge image of the requested
                        // WIDTH and HEIGHT lines up exactly with the main one.
                        grph.DrawImage(imgBitMap, new Point(0, 0));
                    }
                }
            }

            // Encoding as PNG keeps any transparency made above; the stream is rewound before it
            // is read and again after it is attached as the tile's data.
            stmData = new MemoryStream();
            imgMain.Save(stmData, ImageFormat.Png);
            stmData.Position = 0;
            pImg = TileImageProxy.FromStream(stmData);
            if (pImg == null) return null;
            pImg.Data = (MemoryStream)stmData;
            pImg.Data.Position = 0;

            // The disposals come after Save, since imgMain and its Graphics must stay alive until
            // the PNG bytes are in the stream.
            if (grph != null)
            {
                grph.Dispose();
                grph = null;
            }
            if (stmMerge != null)
            {
                stmMerge.Dispose();
                stmMerge = null;
            }
            if (imgBitMap != null)
            {
                imgBitMap.Dispose();
                imgBitMap = null;
            }
            if (img != null)
            {
                img.Dispose();
                img = null;
            }
            if (imgMain != null)
            {
                imgMain.Dispose();
                imgMain = null;
            }

            return pImg;
        }
    }
}
