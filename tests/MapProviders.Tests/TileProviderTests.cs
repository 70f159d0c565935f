/*
 * Checks tile providers by making each one fetch tile column 7, row 9 at zoom 5 and then
 * inspecting two things: the decoded image, and the request log that the local HTTP server writes
 * as one JSON line per address. The static constructor points the shared GMapProvider proxy at
 * that server, so providers aimed at real hosts still reach it. All tests share the log file. Each
 * test therefore tags its addresses with a fresh GUID from Unique, or counts the log lines before
 * an action and reads only the lines added after it. Folder and SQLite tile sources are built
 * under the temp path and read back through MapTilesOSMProvider.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.Net;
using GMap.Net.MapProviders;
using Xunit;

namespace MapProviders.Tests
{
    /// <summary>
    /// Each provider fetches tile column 7, row 9 at zoom 5 from the tile stand-in that tests/run
    /// starts (stubs/tileserver), reached as GMapProvider.WebProxy as the example sets it; the
    /// stand-in logs every address that it is asked for.
    /// </summary>
    public class TileProviderTests
    {
        /// <summary>
        /// Base address of the local server. It is used both as the proxy and as the host in the
        /// addresses that the hand-built providers are given.
        /// </summary>
        private static readonly string Server = "http://127.0.0.1:" + Environment.GetEnvironmentVariable("TILES_TEST_PORT");
        /// <summary>
        /// Path of the request log. WasAskedFor expects each line to begin with {"url":
        /// "&lt;address&gt;".
        /// </summary>
        private static readonly string LogFile = Environment.GetEnvironmentVariable("TILES_TEST_LOG");
        /// <summary>
        /// The addresses in FixedServices show how each provider lays out this tile: some give
        /// zoom/row/column (5/9/7), others zoom/column/row (5/7/9), and the WMTS query strings pad
        /// the zoom as TILEMATRIX=05.
        /// </summary>
        private static readonly GPoint Tile = new GPoint(7, 9);
        private const int Zoom = 5;

        /// <summary>
        /// Runs once, before the class is first used, so every provider in every test sends its
        /// requests through the local server.
        /// </summary>
        static TileProviderTests()
        {
            GMapProvider.WebProxy = new WebProxy(Server);
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        /// <summary>
        /// Rereads the whole file on each call, so a count taken before an action and one taken
        /// after show how many requests that action caused.
        /// </summary>
        private static string[] Logged()
        {
            return File.ReadAllLines(LogFile);
        }

        /// <summary>
        /// Matching the opening quote and the closing quote around the address makes this an exact
        /// match on the address. For example, a logged ".../5/7/9.png?x" does not count as a
        /// request for ".../5/7/9.png".
        /// </summary>
        private static bool WasAskedFor(string url)
        {
            return Logged().Any(line => line.StartsWith("{\"url\": \"" + url + "\""));
        }

        /// <summary>
        /// Fails the test when a provider returns null; otherwise it decodes the image bytes into a
        /// Bitmap that the caller must dispose.
        /// </summary>
        private static Bitmap Picture(PureImage image)
        {
            Assert.NotNull(image);
            return new Bitmap(new MemoryStream(image.Data.ToArray()));
        }

        private static string Unique()
        {
            // The "N" format gives 32 hex digits with no hyphens, which is safe to use as a path
            // segment.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Pairs a provider class name with the exact address it must request for tile (7, 9) at
        /// zoom 5.
        /// </summary>
        public static readonly TheoryData<string, string> FixedServices = new TheoryData<string, string>
        {
            { "WMTSBrandenburg", "https://isk.geobasis-bb.de/mapproxy/dtk10farbe_wmts/service?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=bb_dtk10_farbe&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_25833&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSBrandenburgDOP", "https://isk.geobasis-bb.de/mapproxy/dop20c_wmts/service?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=bebb_dop20c&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_25833&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSSachsen", "https://geodienste.sachsen.de/wmts_geosn_webatlas-sn/guest?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=WMTS&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_31468&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSSachsenDOP", "https://geodienste.sachsen.de/wmts_geosn_dop-rgb/guest?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=sn_dop_020&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_31468&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSSachsenDOPHybrid", "https://geodienste.sachsen.de/wmts_geosn_dop-strassen/guest?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetTile&LAYER=dop_strassen_hybrid&STYLE=default&FORMAT=image/png&TILEMATRIXSET=grid_31468&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSMV", "http://www.geodaten-mv.de/dienste/webatlasde_wmts?service=WMTS&version=1.0.0&REQUEST=GetTile&LAYER=WebAtlasDE_MV_farbe&STYLE=default&FORMAT=image/png&TILEMATRIXSET=ETRS89UTM33&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSMVDOP", "http://www.geodaten-mv.de/dienste/dop_wmts/service?service=WMTS&version=1.0.0&REQUEST=GetTile&LAYER=mv_dop&STYLE=default&FORMAT=image/png&TILEMATRIXSET=ETRS89UTM33&TILEMATRIX=05&TILEROW=9&TILECOL=7" },
            { "WMTSNRWDOP", "https://www.wmts.nrw.de/geobasis/wmts_nw_dop/tiles/nw_dop/EPSG_25832_16/05/7/9" },
            { "WMTSBKG", "http://sg.geodatenzentrum.de/wmts_webatlasde/tile/1.0.0/webatlasde/default/DE_EPSG_25832_ADV/5/9/7.png" },
            { "WMTSBKGTopPlusOpen", "https://sgx.geodatenzentrum.de/wmts_topplus_web_open/tile/1.0.0/web/default/WEBMERCATOR/5/9/7.png" },
            { "Maps34uDTKProvider", "https://b.maps.mapservice.example/styles/opendtk/5/7/9.png" },
            { "Maps34uOSMProvider", "https://b.maps.mapservice.example/styles/osm/5/7/9.png" },
            { "OpenStreetMap34uProvider", "http://osm.mapservice.example/5/7/9.png" },
        };

        [Theory]
        [MemberData(nameof(FixedServices))]
        public void FixedServiceFetchesItsTileFromItsAddress(string name, string address)
        {
            // Passing throwOnError true makes a misspelt name fail with an exception instead of
            // returning null. Each provider is the singleton held in its public static Instance
            // field.
            Type type = typeof(OSMProvider).Assembly.GetType("GMap.Net.MapProviders." + name, true);
            var provider = (GMapProvider)type.GetField("Instance").GetValue(null);

            using (Bitmap tile = Picture(provider.GetTileImage(Tile, Zoom)))
            {
                // A width of 256 shows that a whole tile came back and decoded.
                Assert.Equal(256, tile.Width);
            }
            // The address is passed as the failure message, so a failing case names what was
            // expected.
            Assert.True(WasAskedFor(address), address);
        }

        [Fact]
        public void OsmProviderFillsItsUrlFormat()
        {
            string id = Unique();
            // OSMProvider fills the named placeholders {z}/{x}/{y}, which gives /id/5/7/9.png for
            // this tile.
            var provider = new OSMProvider(Guid.NewGuid().ToString(), "osm") { UrlFormat = Server + "/" + id + "/{z}/{x}/{y}.png" };

            // Only the request matters here, so the image is disposed at once.
            Picture(provider.GetTileImage(Tile, Zoom)).Dispose();

            Assert.True(WasAskedFor(Server + "/" + id + "/5/7/9.png"));
        }

        [Fact]
        public void WmtsProviderDrawsTheOverlayOverTheTile()
        {
            string id = Unique();
            // WMTSProvider fills the positional placeholders {0}/{1}/{2}. The addresses checked
            // below (/5/9/7.png) show the order is zoom, row, column.
            var provider = new WMTSProvider(Guid.NewGuid().ToString(), "wmts")
            {
                UrlFormat = Server + "/" + id + "/{0}/{1}/{2}.png", UrlFormatOverlay = Server + "/" + id + "/overlay/{0}/{1}/{2}.png"
            };
            // These two providers fetch the base address and the overlay address on their own, so
            // each pixel of the merged tile can be compared with its source.
            var plain = new WMTSProvider(Guid.NewGuid().ToString(), "plain") { UrlFormat = provider.UrlFormat };
            var overlayOnly = new WMTSProvider(Guid.NewGuid().ToString(), "overlay") { UrlFormat = provider.UrlFormatOverlay };

            using (Bitmap merged = Picture(provider.GetTileImage(Tile, Zoom)))
            using (Bitmap tile = Picture(plain.GetTileImage(Tile, Zoom)))
            using (Bitmap overlay = Picture(overlayOnly.GetTileImage(Tile, Zoom)))
            {
                // At (10, 10) the merged tile equals the base tile. At (200, 10) it equals the
                // overlay image and differs from the base, so the overlay was drawn on top of the
                // tile.
                Assert.Equal(tile.GetPixel(10, 10), merged.GetPixel(10, 10));
                Assert.Equal(overlay.GetPixel(200, 10), merged.GetPixel(200, 10));
                Assert.NotEqual(tile.GetPixel(200, 10), merged.GetPixel(200, 10));
            }
            Assert.True(WasAskedFor(Server + "/" + id + "/5/9/7.png"));
            Assert.True(WasAskedFor(Server + "/" + id + "/overlay/5/9/7.png"));
        }

        [Fact]
        public void WmtsProviderSendsBasicCredentials()
        {
            string id = Unique();
            // Password holds the output of clsFunctions.Encrypt, while the expected header below
            // is built from the plain "s3cret". The test therefore passes only if the provider
            // turns the stored value back into the plain password.
            var provider = new WMTSProvider(Guid.NewGuid().ToString(), "secure")
            {
                UrlFormat = Server + "/" + id + "/{0}/{1}/{2}.png", AuthType = clsFunctions.eAuthType.Basic,
                Username = "mapuser", Password = clsFunctions.Encrypt("s3cret")
            };

            Picture(provider.GetTileImage(Tile, Zoom)).Dispose();

            // HTTP Basic sends "Basic " followed by the Base64 of "user:password".
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("mapuser:s3cret"));
            // The line must contain both this test's id and the header, which ties the credentials
            // to this provider's request.
            Assert.Contains(Logged(), line => line.Contains(id) && line.Contains("\"auth\": \"" + expected + "\""));
        }

        [Fact]
        public void WmsProviderAsksForTheMapAndItsMergeLayers()
        {
            string id = Unique();
            // With scale 10000, one 256-pixel tile spans 256 × 10000 × 0.00028 = 716.8 units. For
            // tile (2, 3) that gives x from 1000 + 2×716.8 = 2433.6 to 3150.4, and y down from
            // 2000 − 3×716.8 = −150.4 to −867.2, which is the BBOX asserted below.
            var provider = new WMSProvider(Guid.NewGuid().ToString(), "wms")
            {
                BasisURL = Server + "/" + id + "?SERVICE=WMS&VERSION=1.1.1", Layer = "roads", MergeLayers = "labels", Styles = "default",
                SRS = "EPSG:25833", Format = "image/png", UseTransparent = true, Transparent = ColorTranslator.ToWin32(Color.White),
                ScaleDenominator = new[] { 10000.0 }, MatrixSize = new[] { new GSize(100, 100) }, OriginX = 1000, OriginY = 2000,
            };

            using (Bitmap map = Picture(provider.GetTileImage(new GPoint(2, 3), 0)))
            {
                Assert.Equal(256, map.Width);
            }

            string[] requests = Logged().Where(line => line.Contains(id)).ToArray();
            // Exactly two requests are expected: one GetMap for the Layer and one for the
            // MergeLayers value.
            Assert.Equal(2, requests.Length);
            Assert.Contains("REQUEST=GetMap&LAYERS=roads&BBOX=2433.6,-867.2,3150.4,-150.4&WIDTH=256&HEIGHT=256&FORMAT=image/png&SRS=EPSG:25833&TRANSPARENT=True&STYLES=default", requests[0]);
            Assert.Contains("&LAYERS=labels&", requests[1]);

            // Without a colour keyed out, the merge layers go onto the stand-in's palette image.
            provider.BasisURL = Server + "/" + id + "?SERVICE=WMS&VERSION=1.3.0";
            provider.Transparent = 0;
            Picture(provider.GetTileImage(new GPoint(2, 3), 0)).Dispose();
            // WMS 1.3.0 names the reference-system parameter CRS rather than SRS, so the same EPSG
            // value must now appear as CRS=.
            Assert.Contains(Logged(), line => line.Contains("VERSION=1.3.0&REQUEST=GetMap") && line.Contains("&CRS=EPSG:25833&"));
        }

        /// <summary>
        /// Builds a 256×256 PNG filled with one colour, used as the stored tile in the folder and
        /// SQLite tests.
        /// </summary>
        private static byte[] Png(Color colour)
        {
            using (var bitmap = new Bitmap(256, 256))
            using (var data = new MemoryStream())
            {
                // The Graphics object is disposed before Save, so the fill is finished before the
                // image is written.
                using (Graphics graphics = Graphics.FromImage(bitmap)) graphics.Clear(colour);
                bitmap.Save(data, ImageFormat.Png);
                return data.ToArray();
            }
        }

        [Fact]
        public void MapTilesFromAFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tiles" + Unique());
            // Folder "3" and folder "5" set the expected zoom range of 3 to 5, while "notazoom"
            // must be ignored. Tiles sit at zoom/x/y.png.
            Directory.CreateDirectory(Path.Combine(folder, "3"));
            Directory.CreateDirectory(Path.Combine(folder, "5", "7"));
            Directory.CreateDirectory(Path.Combine(folder, "notazoom"));
            File.WriteAllBytes(Path.Combine(folder, "5", "7", "9.png"), Png(Color.Red));

            var provider = new MapTilesOSMProvider("", folder);

            Assert.Equal(3, provider.MinZoom);
            Assert.Equal(5, provider.MaxZoom);
            // The provider writes Metadata.xml into the folder with its Id in upper case. A second
            // provider over the same folder must report the same Id.
            string metadata = File.ReadAllText(Path.Combine(folder, "Metadata.xml"));
            Assert.Contains(provider.Id.ToString().ToUpper(), metadata);
            Assert.Equal(provider.Id, new MapTilesOSMProvider("", folder).Id);
            using (Bitmap tile = Picture(provider.GetTileImage(Tile, Zoom)))
            {
                Assert.Equal(Color.Red.ToArgb(), tile.GetPixel(100, 100).ToArgb());
            }
            // Tile (1, 1) has no file. The test expects a generated image with blue at (0, 0) and
            // white at (5, 5) instead of null.
            using (Bitmap missing = Picture(provider.GetTileImage(new GPoint(1, 1), Zoom)))
            {
                Assert.Equal(Color.Blue.ToArgb(), missing.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), missing.GetPixel(5, 5).ToArgb());
            }
        }

        [Fact]
        public void MapTilesFromATilesFile()
        {
            // The file gets an .sdf extension but is created as an SQLite database.
            string file = Path.Combine(Path.GetTempPath(), "tiles" + Unique() + ".sdf");
            Guid id = Guid.NewGuid();
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                foreach (string sql in new[]
                {
                    "CREATE TABLE tblParameter (ID_Parameter INTEGER PRIMARY KEY, Parameter TEXT)",
                    "CREATE TABLE tblTiles (Zoom INTEGER, X INTEGER, Y INTEGER, Data BLOB)",
                    "INSERT INTO tblParameter VALUES (1, '" + id + "'), (2, 'Test tiles')",
                    "INSERT INTO tblTiles VALUES (4, 0, 0, NULL), (5, 7, 9, @png)",
                })
                {
                    using (var command = new SQLiteCommand(sql, connection))
                    {
                        // The parameter is added to every statement, but only the last INSERT
                        // refers to @png.
                        command.Parameters.AddWithValue("@png", Png(Color.Green));
                        command.ExecuteNonQuery();
                    }
                }
            }

            var provider = new MapTilesOSMProvider(file, "");

            Assert.Equal(id, provider.Id);
            Assert.Equal("Test tiles", provider.Copyright);
            Assert.Equal(4, provider.MinZoom);
            Assert.Equal(5, provider.MaxZoom);
            using (Bitmap tile = Picture(provider.GetTileImage(Tile, Zoom)))
            {
                Assert.Equal(Color.Green.ToArgb(), tile.GetPixel(100, 100).ToArgb());
            }
            using (Bitmap missing = Picture(provider.GetTileImage(new GPoint(2, 2), Zoom)))
            {
                Assert.Equal(Color.Blue.ToArgb(), missing.GetPixel(0, 0).ToArgb());
            }
        }

        [Fact]
        public void BingProvidersBuildTheirTileFromTheMetadataOnlyWithAKey()
        {
            // Each provider is paired by index with its imagery letter: r, a, then h.
            var providers = new BingMapProviderBase[] { BingMapProviderAPI.Instance, BingSatelliteMapProviderAPI.Instance, BingHybridMapProviderAPI.Instance };
            string[] imagery = { "r", "a", "h" };
            for (int i = 0; i < providers.Length; i++)
            {
                BingMapProviderBase provider = providers[i];
                // Through dynamic, BingImageryMetadataURL and BingAPIKey are resolved at run time
                // on the concrete provider rather than through BingMapProviderBase.
                dynamic bing = provider;
                string key = Unique();
                string quadKey = provider.TileXYToQuadKey(7, 9, 5);
                string metadata = bing.BingImageryMetadataURL;
                bing.BingAPIKey = "";
                int before = Logged().Length;

                // With an empty key, the provider returns null and the log gains no line, so no
                // request was made at all.
                Assert.Null(provider.GetTileImage(Tile, Zoom));
                Assert.Equal(before, Logged().Length);

                // A failed lookup falls back to the fixed tile address, which still needs the quad key.
                bing.BingAPIKey = key;
                bing.BingImageryMetadataURL = Server + "/REST/V1/Imagery/Metadata/NoSuchSet?key={BingAPIKey}";
                Picture(provider.GetTileImage(Tile, Zoom)).Dispose();
                // Only lines after the earlier count are searched. The host prefix before
                // ".tiles.virtualearth.net" and the value of g= are not checked.
                Assert.Contains(Logged().Skip(before), line => line.Contains(".tiles.virtualearth.net/tiles/" + imagery[i] + quadKey + ".jpeg?g="));

                // The provider's own lookup (through the proxy) names its imagery set.
                bing.BingImageryMetadataURL = metadata;
                // The count is reset so that requests[0] and requests[1] are the lookup and the
                // tile from this single fetch.
                before = Logged().Length;
                Picture(provider.GetTileImage(Tile, Zoom)).Dispose();

                string[] requests = Logged().Skip(before).ToArray();
                Assert.Contains("key=" + key, requests[0]);
                // The tile address comes from the metadata the server returns, under
                // Server/bing/t0 or t1. The dots in Server are escaped so the regex matches them
                // literally.
                Assert.Matches("\"" + Server.Replace(".", "\\.") + "/bing/t[01]/" + imagery[i] + quadKey + "\\.jpeg\\?g=", requests[1]);
            }
        }

        [Fact]
        public void ExampleRefusesAPlaceOrZoomThatTheProviderDoesNotServe()
        {
            // Main of the MapTileExample program is invoked with provider name, latitude,
            // longitude and zoom.
            MethodInfo example = Assembly.Load("MapTileExample").EntryPoint;
            int before = Logged().Length;

            Assert.Equal(1, example.Invoke(null, new object[] { new[] { "WMTSBrandenburg", "48.1374", "11.5755", "12" } }));
            Assert.Equal(1, example.Invoke(null, new object[] { new[] { "WMTSMV", "54", "12", "18" } }));
            // Both calls must return 1 without a single request reaching the log.
            Assert.Equal(before, Logged().Length);
        }

        [Fact]
        public void HereProviderNeedsAppIdAndAppKey()
        {
            // The provider is a shared singleton, so these settings stay in place after this test
            // ends.
            HereMapProvider.Instance.AppID = "";
            HereMapProvider.Instance.AppKey = "";
            Assert.Null(HereMapProvider.Instance.GetTileImage(Tile, Zoom));

            string key = Unique();
            HereMapProvider.Instance.AppID = "app";
            HereMapProvider.Instance.AppKey = key;
            Picture(HereMapProvider.Instance.GetTileImage(Tile, Zoom)).Dispose();

            // The subdomain may be any of 1 to 4. app_id and app_code must carry the values set
            // above.
            Assert.Contains(Logged(), line => System.Text.RegularExpressions.Regex.IsMatch(line,
                "https://[1-4]\\.base\\.maps\\.cit\\.api\\.here\\.com/maptile/2\\.1/maptile/newest/normal\\.day/5/7/9/256/png\\?app_id=app&app_code=" + key));
        }
    }
}
