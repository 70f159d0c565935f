/*
 * Builds Bing Maps hybrid tile URLs and downloads the tiles through the provider base class. On
 * the first tile request made with an API key, MakeTileImageUrl fetches the REST imagery metadata.
 * It stores the returned ImageUrl template and subdomain list in instance fields and sets
 * _HasQueryService, so later requests skip the query. Each URL is then made from that template
 * with a random subdomain, the tile's quadkey, Version and the culture filled in. When the
 * template is empty or any step throws, a fixed tile server format is used instead; with no key,
 * no URL is built and GetTileImage returns null.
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
    /// one object created here, so all callers share its key, cached template and subdomains.
    /// </summary>
    public class BingHybridMapProviderAPI : BingMapProviderBase
    {

        public static BingHybridMapProviderAPI Instance;
        private string _BingAPIKey;
        private string _BingImageryMetadataURL;
        /// <summary>
        /// Template from the metadata response, empty until the first successful query or until a
        /// value is set through URLFormat.
        /// </summary>
        private string _URLFormat;
        /// <summary>
        /// Fallback format: {0} server number, {1} quadkey, {2} Version, {3} culture.
        /// </summary>
        private string _URLFormat_Static;
        private List<string> _SubDomains;
        /// <summary>
        /// Set only after a metadata response has been parsed; while false, every call to
        /// MakeTileImageUrl repeats the HTTP query.
        /// </summary>
        private bool _HasQueryService;

        private BingHybridMapProviderAPI()
        {
            _BingAPIKey = "";
            // {BingAPIKey} is replaced with the current key in MakeTileImageUrl just before the
            // request.
            _BingImageryMetadataURL = "https://dev.virtualearth.net/REST/V1/Imagery/Metadata/AerialWithLabels?output=xml&include=ImageryProviders&key={BingAPIKey}";
            _URLFormat = "";
            _URLFormat_Static = "http://ecn.t{0}.tiles.virtualearth.net/tiles/h{1}.jpeg?g={2}&mkt={3}";
            _SubDomains = new List<string>();
            _HasQueryService = false;
        }

        static BingHybridMapProviderAPI()
        {
            Instance = new BingHybridMapProviderAPI();
        }

        public bool HasQueryService
        {
            get
            {
                return _HasQueryService;
            }
        }

        /// <summary>
        /// Comma-joined view of the subdomain list. The setter replaces the whole list, so "t0,t1"
        /// gives two entries and an empty string gives one empty entry.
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
        /// the metadata result at the next tile request that has a key.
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
                return new Guid("94E2FCB4-CAAC-45EA-A1F9-8147C4B14970");
            }
        }

        public override string Name
        {
            get
            {
                return "Bing (HybridMap)";
            }
        }

        /// <summary>
        /// An empty URL means no key is set, so no HTTP request is made and the tile is null.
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
                    // local-name() matches elements in whatever namespace the response uses, so
                    // the namespace manager needs no prefixes. If ImageUrl is missing, resource is
                    // null, the next line throws, and the catch builds the fallback URL.
                    resource = xml.SelectSingleNode("//*[local-name()='ImageryMetadata']/*[local-name()='ImageUrl']", nsmgr);
                    _URLFormat = resource.InnerText;
                    _SubDomains.Clear();
                    subdomains = xml.SelectNodes("//*[local-name()='ImageryMetadata']/*[local-name()='ImageUrlSubdomains']/*[local-name()='string']", nsmgr);
                    foreach (XmlNode subdomain in subdomains)
                        _SubDomains.Add(subdomain.InnerText);
                    // Set last, so a failure anywhere above leaves the flag false and the query is
                    // retried on the next call.
                    _HasQueryService = true;

                }
                if (_URLFormat.Trim() != "")
                {
                    url = _URLFormat.Trim();
                    // Rnd() lies in [0,1), so with four subdomains Rnd()*3 rounds to an index from
                    // 0 to 3; for example 0.6*3 = 1.8 gives index 2. An empty list gives index 0
                    // or -1, which throws and ends in the fallback URL.
                    url = url.Replace("{subdomain}", _SubDomains[checked((int)Math.Round(VBMath.Rnd() * (_SubDomains.Count - 1)))]);
                    url = url.Replace("{quadkey}", quadKey);
                    url = url.Replace("{g}", Version);
                    url = url.Replace("{culture}", language);
                    // And return url
                    return url;
                }
                // Reached when the template is empty; GetServerNum(pos, 4) turns the tile position
                // into the server number for {0}.
                result = string.Format(_URLFormat_Static, GetServerNum(pos, 4), quadKey, Version, language);

            }
            catch (Exception)
            {
                // Any exception, from the HTTP request, the XML parse or the substitution, ends
                // here with the same fixed format.
                result = string.Format(_URLFormat_Static, GetServerNum(pos, 4), quadKey, Version, language);
            }

            return result;

        }
    }
}
