/*
 * Builds Bing Maps aerial tile URLs and downloads the tiles through the provider base class. With
 * an API key set, the first tile request queries the Aerial imagery metadata service.
 * MakeTileImageUrl keeps the returned ImageUrl template and subdomain list, then sets
 * _HasQueryService so later tiles reuse them. Each URL is that template with a random subdomain,
 * the quadkey, Version and the culture filled in. An empty template or any exception falls back to
 * a fixed format without a culture, and no key means an empty URL and a null tile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using GMap.NET;
using GMap.NET.MapProviders;
using Microsoft.VisualBasic;

namespace GMap.Net.MapProviders
{

    /// <summary>
    /// Singleton provider: the private constructor means the static constructor's Instance is the
    /// one object created here, sharing key, template and subdomains across callers.
    /// </summary>
    public class BingSatelliteMapProviderAPI : BingMapProviderBase
    {

        public static BingSatelliteMapProviderAPI Instance;
        private string _BingAPIKey;
        private string _BingImageryMetadataURL;
        /// <summary>
        /// Template from the metadata response, empty until the first successful query or until a
        /// value is set through URLFormat.
        /// </summary>
        private string _URLFormat;
        /// <summary>
        /// Fallback format: {0} server number, {1} quadkey, {2} Version; it has no culture
        /// parameter.
        /// </summary>
        private string _URLFormat_Static;
        private List<string> _SubDomains;
        /// <summary>
        /// Set only after a metadata response has been parsed; while false, each call repeats the
        /// HTTP query.
        /// </summary>
        private bool _HasQueryService;

        private BingSatelliteMapProviderAPI()
        {
            _BingAPIKey = "";
            // {BingAPIKey} is replaced with the current key in MakeTileImageUrl.
            _BingImageryMetadataURL = "https://dev.virtualearth.net/REST/V1/Imagery/Metadata/Aerial?output=xml&include=ImageryProviders&key={BingAPIKey}";
            _URLFormat = "";
            _URLFormat_Static = "http://ecn.t{0}.tiles.virtualearth.net/tiles/a{1}.jpeg?g={2}";
            _SubDomains = new List<string>();
            _HasQueryService = false;
        }

        static BingSatelliteMapProviderAPI()
        {
            Instance = new BingSatelliteMapProviderAPI();
        }

        public bool HasQueryService
        {
            get
            {
                return _HasQueryService;
            }
        }

        /// <summary>
        /// Comma-joined view of the subdomain list. The setter replaces the list, so "t0,t1" gives
        /// two entries and an empty string gives one empty entry.
        /// </summary>
        public string SubDomains
        {
            get
            {
                StringBuilder tmpStr = new StringBuilder();
                foreach (string subdomain in _SubDomains)
                {
                    if (tmpStr.Length > 0)
                        tmpStr.Append(",");
                    tmpStr.Append(subdomain);
                }
                return tmpStr.ToString();
            }
            set
            {
                _SubDomains.Clear();
                string[] subdomains;
                subdomains = value.Split(",".ToCharArray());
                foreach (string subdomain in subdomains)
                    _SubDomains.Add(subdomain);
            }
        }

        public string BingAPIKey
        {
            get
            {
                return _BingAPIKey;
            }
            set
            {
                _BingAPIKey = value;
            }
        }

        public string BingImageryMetadataURL
        {
            get
            {
                return _BingImageryMetadataURL;
            }
            set
            {
                _BingImageryMetadataURL = value;
            }
        }

        /// <summary>
        /// While HasQueryService is false, a value set here or through SubDomains is overwritten by
        /// the metadata result at the next keyed tile request.
        /// </summary>
        public string URLFormat
        {
            get
            {
                return _URLFormat;
            }
            set
            {
                _URLFormat = value;
            }
        }

        public override Guid Id
        {
            get
            {
                return new Guid("3AC742DD-966B-4CFB-B67D-33E7F82F2D37");
            }
        }

        public override string Name
        {
            get
            {
                return "Bing (SatelliteMap)";
            }
        }

        /// <summary>
        /// An empty URL means no key is set, so the tile is null and no request is sent.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, LanguageStr);
            if (url.Trim() == "")
                return null;
            return GetTileImageUsingHttp(url);
        }

        private string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string result;
            string quadKey = "";
            string url = "";
            string xmlString = "";
            try
            {
                // Without a key, neither the metadata query nor the fallback URL is attempted.
                if (BingAPIKey.Trim() == "")
                {
                    return "";
                }
                quadKey = TileXYToQuadKey(pos.X, pos.Y, zoom);
                if (!_HasQueryService)
                {
                    // Create request url to Bing Service
                    url = BingImageryMetadataURL.Replace("{BingAPIKey}", BingAPIKey).Trim();
                    // Get xml answer from Bing using GetContentUsingHTTP
                    xmlString = GetContentUsingHttp(url);
                    // Parse results and fill URLFormat and SubDomains list
                    var xml = new XmlDocument();
                    // A null resolver stops LoadXml from fetching external DTDs or entities named
                    // in the response.
                    xml.XmlResolver = null;
                    xml.LoadXml(xmlString);

                    XmlNode resource;
                    XmlNodeList subdomains;
                    var nsmgr = new XmlNamespaceManager(xml.NameTable);
                    // local-name() ignores the response's namespace, so the manager needs no
                    // prefixes. A missing ImageUrl leaves resource null, and the next line throws
                    // into the catch.
                    resource = xml.SelectSingleNode("//*[local-name()='ImageryMetadata']/*[local-name()='ImageUrl']", nsmgr);
                    _URLFormat = resource.InnerText;
                    _SubDomains.Clear();
                    subdomains = xml.SelectNodes("//*[local-name()='ImageryMetadata']/*[local-name()='ImageUrlSubdomains']/*[local-name()='string']", nsmgr);
                    foreach (XmlNode subdomain in subdomains)
                        _SubDomains.Add(subdomain.InnerText);
                    // Set last, so any failure above leaves the query to be retried on the next
                    // tile.
                    _HasQueryService = true;

                }
                if (_URLFormat.Trim() != "")
                {
                    url = _URLFormat.Trim();
                    // Rnd() lies in [0,1), so with four subdomains Rnd()*3 rounds to 0..3; for
                    // example 0.9*3 = 2.7 gives index 3. An empty list gives index 0 or -1, which
                    // throws and falls back.
                    url = url.Replace("{subdomain}", _SubDomains[checked((int)Math.Round(VBMath.Rnd() * (_SubDomains.Count - 1)))]);
                    url = url.Replace("{quadkey}", quadKey);
                    url = url.Replace("{g}", Version);
                    url = url.Replace("{culture}", language);

                    // And return url
                    return url;
                }
                // The satellite fallback takes no culture, so language only reaches a URL through
                // a {culture} token in the queried template.
                result = string.Format(_URLFormat_Static, GetServerNum(pos, 4), quadKey, Version);

            }



            catch (Exception)
            {


                // Any exception from the request, the parse or the substitution ends here with the
                // fixed format.
                result = string.Format(_URLFormat_Static, GetServerNum(pos, 4), quadKey, Version);
            }

            return result;

        }
    }
}
