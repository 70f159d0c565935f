/*
 * Builds HERE map tile URLs from one fixed template and downloads the tiles through the base
 * class. A URL is built only when both AppID and AppKey are non-blank. MakeTileImageUrl picks a
 * server number from 1 to 4 at random and fills it into UrlFormat with the zoom, the tile X and Y
 * and the trimmed credentials. Missing credentials or any exception give an empty URL, for which
 * GetTileImage returns null without a request.
 */
using System;
using GMap.NET;
using GMap.NET.MapProviders;
using Microsoft.VisualBasic;

namespace GMap.Net.MapProviders
{

    public class HereMapProvider : OpenStreetMapProviderBase
    {

        /// <summary>
        /// Set once by the static constructor; the private instance constructor prevents other
        /// instances from outside the class.
        /// </summary>
        public static readonly HereMapProvider Instance;
        private string _AppID;
        private string _AppKey;
        private GMapProvider[] _overlays;
        /// <summary>
        /// Template with named tokens, filled by string Replace rather than string.Format.
        /// </summary>
        private static readonly string UrlFormat;

        private HereMapProvider()
        {
            _AppID = "";
            _AppKey = "";
            RefererUrl = "https://www.here.com/";
            Copyright = string.Format("© www.here.com", DateTime.Today.Year);
        }

        static HereMapProvider()
        {
            UrlFormat = "https://{serverid}.base.maps.cit.api.here.com/maptile/2.1/maptile/newest/normal.day/{z}/{x}/{y}/256/png?app_id={app_id}&app_code={app_code}";
            Instance = new HereMapProvider();
        }



        public string AppID
        {
            get
            {
                return _AppID;
            }
            set
            {
                _AppID = value;
            }
        }

        public string AppKey
        {
            get
            {
                return _AppKey;
            }
            set
            {
                _AppKey = value;
            }
        }

        public override Guid Id
        {
            get
            {
                return new Guid("0C372688-79C3-4D32-B77B-24A7A31D0F96");
            }
        }

        public override string Name
        {
            get
            {
                return "Here";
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
            // An empty language is passed because the template has no culture token.
            string url = MakeTileImageUrl(pos, zoom, string.Empty);
            if (url.Trim() == "")
                return null;
            return GetTileImageUsingHttp(url);
        }

        private string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string result;
            string tmpUrl = "";
            int serverNum = 0;

            try
            {
                // Both credentials must be non-blank; either missing returns an empty URL before
                // any server number is drawn.
                if (AppID.Trim() == "")
                {
                    return "";
                }

                if (AppKey.Trim() == "")
                {
                    return "";
                }
                // Get random number between 1 and 4
                serverNum = checked((int)Math.Round(VBMath.Rnd() * 4f));
                if (serverNum < 1)
                    serverNum = 1;
                if (serverNum > 4)
                    serverNum = 4;

                // Create url from format
                tmpUrl = UrlFormat.Trim();
                tmpUrl = tmpUrl.Replace("{serverid}", serverNum.ToString());
                tmpUrl = tmpUrl.Replace("{z}", zoom.ToString());
                tmpUrl = tmpUrl.Replace("{x}", pos.X.ToString());
                tmpUrl = tmpUrl.Replace("{y}", pos.Y.ToString());
                tmpUrl = tmpUrl.Replace("{app_id}", AppID.Trim());
                // Credentials are trimmed here, matching the blank checks above.
                tmpUrl = tmpUrl.Replace("{app_code}", AppKey.Trim());

                result = tmpUrl;
            }



            catch (Exception)
            {


                // Any failure gives an empty URL rather than a partly filled one, so GetTileImage
                // skips the request.
                result = "";
            }

            return result;

        }



    }
}
