/*
 * Fetches one map tile from the command line. It parses the provider name, latitude, longitude,
 * zoom and name=value options, builds and configures the provider in CreateProvider, and checks
 * the zoom and place against what the provider serves. It then turns the place into a tile index
 * through the provider's projection, fetches that tile and writes its bytes to a file. Exit code 0
 * means a tile was written, 1 a zoom, place or tile that gave nothing, and 2 too few arguments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
using GMap.Net.MapProviders;

namespace GMap.Net.Example
{
    /// <summary>
    /// Does the map control's part for one tile: finds the tile of a place through the provider's
    /// projection, fetches it with GetTileImage and writes it to a file.
    ///
    ///   MapTileExample PROVIDER LAT LNG ZOOM [url=...] [overlay=...] [user=...] [password=...]
    ///     [layers=...] [mergelayers=...] [transparent=...] [styles=...] [srs=...] [key=...]
    ///     [metadata=...] [appid=...] [appkey=...] [proxy=http://host:port] [out=tile.png]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("MapTileExample PROVIDER LAT LNG ZOOM [name=value ...]");
                return 2;
            }
            // Options after the fourth argument are split at the first '=' only, so a URL holding
            // its own '=' stays whole; names are lowercased, values are kept as typed.
            Dictionary<string, string> options = args.Skip(4).Select(arg => arg.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0].ToLowerInvariant(), pair => pair[1]);
            // A missing option reads as an empty string, which the code below treats as not given.
            Func<string, string> option = name => options.ContainsKey(name) ? options[name] : "";
            // The invariant culture makes the dot the decimal separator whatever the machine's
            // settings.
            double lat = double.Parse(args[1], CultureInfo.InvariantCulture);
            double lng = double.Parse(args[2], CultureInfo.InvariantCulture);
            int zoom = int.Parse(args[3]);

            if (option("proxy") != "")
            {
                // The tile stand-in answers https through the proxy with a throwaway certificate.
                GMapProvider.WebProxy = new WebProxy(option("proxy"));
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            }

            // A null MaxZoom means no upper limit: the comparison below falls back to zoom itself,
            // which always passes.
            GMapProvider provider = CreateProvider(args[0], option);
            // Like the map control, ask only for zooms and places that the provider serves.
            if (zoom < provider.MinZoom || zoom > (provider.MaxZoom ?? zoom))
            {
                Console.WriteLine("{0} serves zoom {1} to {2} only", args[0], provider.MinZoom, provider.MaxZoom);
                return 1;
            }
            // Without an Area of its own, a provider is bounded by its projection; Top is the
            // northern edge, so latitudes above Top or below Bottom are refused.
            RectLatLng area = provider.Area ?? provider.Projection.Bounds;
            if (lat > area.Top || lat < area.Bottom || lng < area.Left || lng > area.Right)
            {
                Console.WriteLine("{0}, {1} is outside the area of {2}", args[1], args[2], args[0]);
                return 1;
            }
            // Integer division by the tile size gives the tile index. Example: with 256-pixel
            // tiles, a place at pixel (300, 100) lies in tile (1, 0).
            GPoint pixel = provider.Projection.FromLatLngToPixel(lat, lng, zoom);
            GSize tileSize = provider.Projection.TileSize;
            var tile = new GPoint(pixel.X / tileSize.Width, pixel.Y / tileSize.Height);

            PureImage image = provider.GetTileImage(tile, zoom);
            if (image == null)
            {
                Console.WriteLine("Tile {0},{1} at zoom {2}: no tile", tile.X, tile.Y, zoom);
                return 1;
            }
            string output = option("out") != "" ? option("out") : "tile.png";
            // The bytes are written as the provider returned them, whatever their format; a second
            // copy is decoded only to report the size.
            File.WriteAllBytes(output, image.Data.ToArray());
            using (var bitmap = Image.FromStream(new MemoryStream(image.Data.ToArray())))
            {
                Console.WriteLine("Tile {0},{1} at zoom {2}: {3}x{4} pixels, written to {5}", tile.X, tile.Y, zoom, bitmap.Width, bitmap.Height, output);
            }
            return 0;
        }

        private static GMapProvider CreateProvider(string name, Func<string, string> option)
        {
            // Each provider built here gets a fresh Guid as its id.
            string id = Guid.NewGuid().ToString();
            switch (name)
            {
                case "OSMProvider":
                    return new OSMProvider(id, name) { UrlFormat = option("url") };
                case "WMTSProvider":
                    var wmts = new WMTSProvider(id, name) { UrlFormat = option("url"), UrlFormatOverlay = option("overlay") };
                    // With a user given, Basic authentication is switched on and the password is
                    // stored as clsFunctions.Encrypt gives it, protected for the current user.
                    if (option("user") != "")
                    {
                        wmts.AuthType = clsFunctions.eAuthType.Basic;
                        wmts.Username = option("user");
                        wmts.Password = clsFunctions.Encrypt(option("password"));
                    }
                    return wmts;
                case "WMSProvider":
                    // SRS defaults to EPSG:3857; a transparent option both switches transparency
                    // on and gives its value, so it must parse as an integer.
                    var wms = new WMSProvider(id, name)
                    {
                        BasisURL = option("url"), Layer = option("layers"), MergeLayers = option("mergelayers"), Styles = option("styles"),
                        SRS = option("srs") != "" ? option("srs") : "EPSG:3857", Format = "image/png",
                        UseTransparent = option("transparent") != "", Transparent = option("transparent") != "" ? int.Parse(option("transparent")) : 0
                    };
                    return wms;
                case "MapTilesOSMProvider":
                    // A url naming an existing file goes in as the first argument, anything else
                    // as the second.
                    return File.Exists(option("url")) ? new MapTilesOSMProvider(option("url"), "") : new MapTilesOSMProvider("", option("url"));
                case "HereMapProvider":
                    // These values are set on the shared Instance, so they stay for the rest of
                    // the process.
                    HereMapProvider.Instance.AppID = option("appid");
                    HereMapProvider.Instance.AppKey = option("appkey");
                    return HereMapProvider.Instance;
            }

            // Every other provider is a fixed service with a shared Instance.
            Type type = typeof(OSMProvider).Assembly.GetType("GMap.Net.MapProviders." + name, true);
            // The class is found by exact name in the providers' assembly, where GetType's true
            // makes an unknown name throw, and its static Instance field is read.
            var provider = (GMapProvider)type.GetField("Instance").GetValue(null);
            if (name.StartsWith("Bing"))
            {
                // For names starting with Bing the key is always set, even to an empty string, and
                // the metadata URL only when given; reflection is used because the type is known
                // only at run time.
                type.GetProperty("BingAPIKey").SetValue(provider, option("key"));
                if (option("metadata") != "") type.GetProperty("BingImageryMetadataURL").SetValue(provider, option("metadata"));
            }
            return provider;
        }
    }
}
