/*
 * Builds Bing Maps road tile URLs and downloads the tiles through the provider base class. The
 * first tile request made with an API key queries the Road imagery metadata service.
 * MakeTileImageUrl stores the returned ImageUrl template and subdomains and sets _HasQueryService,
 * so the query is not repeated. Every URL after that comes from the template, with a random
 * subdomain, the quadkey, Version and the culture substituted. An empty template or any exception
 * leads to a fixed fallback format, while a missing key yields an empty URL and a null tile.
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
    /// one object created here, so the key, cached template and subdomains are shared by all users.
    /// </summary>
    public class BingMapProviderAPI : BingMapProviderBase
    {

        public static BingMapProviderAPI Instance;
        private string _BingAPIKey;
        private string _BingImageryMetadataURL;
        /// <summary>
        /// Template from the metadata response, empty until the first successful query or until a
        /// value is set through URLFormat.
        /// </summary>
        private string _URLFormat;
        /// <summary>
        /// Fallback format: {0} server number, {1} quadkey, {2} Version, {3} culture, with hill
        /// shading fixed in the query.
        /// </summary>
        private string _URLFormat_Static;
        private List<string> _SubDomains;
        /// <summary>
        /// Set only after a metadata response has been parsed; while false, each MakeTileImageUrl
        /// call repeats the HTTP query.
        /// </summary>
        private bool _HasQueryService;

        private BingMapProviderAPI()
        {
            _BingAPIKey = "";
            // {BingAPIKey} is replaced with the current key in MakeTileImageUrl.
            _BingImageryMetadataURL = "https://dev.virtualearth.net/REST/V1/Imagery/Metadata/Road?output=xml&include=ImageryProviders&key={BingAPIKey}";
            _URLFormat = "";
            _URLFormat_Static = "http://ecn.t{0}.tiles.virtualearth.net/tiles/r{1}.jpeg?g={2}&mkt={3}&shading=hill";
            _SubDomains = new List<string>();
            _HasQueryService = false;
        }

        static BingMapProviderAPI()
        {
            Instance = new BingMapProviderAPI();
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
        /// While HasQueryService is false, a value set here or through SubDomains is replaced by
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
                return new Guid("D0CEB371-F10A-4E12-A2C1-DF617D6674A8");
            }
        }

        public override string Name
        {
            get
            {
                return "Bing (ArealMap)";
            }
        }

        /// <summary>
        /// An empty URL means no key is set, so no HTTP request is made and null is returned.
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
                    // local-name() matches elements whatever namespace the response declares, so
                    // no prefixes are registered. A missing ImageUrl leaves resource null, the
                    // next line throws, and the catch takes over.
                    resource = xml.SelectSingleNode("//*[local-name()='ImageryMetadata']/*[local-name()='ImageUrl']", nsmgr);
                    _URLFormat = resource.InnerText;
                    _SubDomains.Clear();
                    subdomains = xml.SelectNodes("//*[local-name()='ImageryMetadata']/*[local-name()='ImageUrlSubdomains']/*[local-name()='string']", nsmgr);
                    foreach (XmlNode subdomain in subdomains)
                        _SubDomains.Add(subdomain.InnerText);
                    // Set last, so a failure anywhere above keeps the flag false and the query
                    // runs again on the next call.
                    _HasQueryService = true;

                }
                if (_URLFormat.Trim() != "")
                {
                    url = _URLFormat.Trim();
                    // Rnd() lies in [0,1), so with four subdomains Rnd()*3 rounds to 0..3; for
                    // example 0.2*3 = 0.6 gives index 1. An empty list gives index 0 or -1, which
                    // throws and falls back.
                    url = url.Replace("{subdomain}", _SubDomains[checked((int)Math.Round(VBMath.Rnd() * (_SubDomains.Count - 1)))]);
                    url = url.Replace("{quadkey}", quadKey);
                    url = url.Replace("{g}", Version);
                    url = url.Replace("{culture}", language);

                    // And return url
                    return url;
                }
                // Reached when the template is empty; GetServerNum(pos, 4) derives the server
                // number for {0} from the tile position.
                result = string.Format(_URLFormat_Static, GetServerNum(pos, 4), quadKey, Version, language);

            }



            catch (Exception)
            {


                // Any exception from the request, the parse or the substitution ends here with the
                // fixed format.
                result = string.Format(_URLFormat_Static, GetServerNum(pos, 4), quadKey, Version, language);
            }

            return result;

        }
    }
}
