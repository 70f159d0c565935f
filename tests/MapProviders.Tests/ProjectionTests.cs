/*
 * Checks each WMTS projection against reference projected coordinates for a fixed point. A
 * latitude and longitude must map to a pixel whose corner, converted to metres through the grid
 * origin and resolution, lies next to the reference easting and northing, and the pixel must map
 * back to within about one and a half pixels. Invalid or out-of-range input must give the
 * off-screen point. The shared Grids rows feed both theories, and Projection turns each row's name
 * into an instance. A further test checks the largest tile indices each grid allows at given
 * zooms.
 */
using System;
using GMap.NET;
using GMap.Net.GMap.NET.Projections;
using Xunit;

// The test classes run one after another: under Mono, a projection's static constructor has crashed
// (SIGSEGV) while another test class ran beside it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MapProviders.Tests
{
    /// <summary>
    /// Each projection against coordinates that proj's cs2cs gives for a landmark (Brandenburg
    /// Gate, Dresden's Frauenkirche, Cologne Cathedral) and the origin and scale of its tile grid.
    /// </summary>
    public class ProjectionTests
    {
        private const double GateLat = 52.516275, GateLng = 13.377704;
        private const double DresdenLat = 51.051833, DresdenLng = 13.741667;
        private const double CologneLat = 50.941278, CologneLng = 6.958281;

        /// <summary>
        /// Each row gives the reference easting and northing, the top-left origin of the tile grid
        /// in the same metres, and the scale denominator at the zoom tested. The last three rows
        /// share one spherical Mercator grid.
        /// </summary>
        public static readonly TheoryData<string, double, double, double, double, double, double, double, int> Grids =
            new TheoryData<string, double, double, double, double, double, double, double, int>
            {
                // projection, lat, lng, easting and northing by cs2cs, grid origin x and y, scale denominator, zoom
                { "Brandenburg", GateLat, GateLng, 389918.042, 5819699.132, 245149, 5940137, 1000, 19 },
                { "BrandenburgDOP", GateLat, GateLng, 389918.042, 5819699.132, 245149, 5940137, 1000, 19 },
                { "MV", GateLat, GateLng, 389918.042, 5819699.132, -464849.38, 6310160.14, 4265.45916769, 12 },
                { "Sachsen", DresdenLat, DresdenLng, 4622226.658, 5658854.950, 4478641.85331, 5734076.08774, 4265.45916769, 12 },
                { "SachsenDOP", DresdenLat, DresdenLng, 4622226.658, 5658854.950, 4478641.85331, 5734076.08774, 4265.45916769, 12 },
                { "NRW", CologneLat, CologneLng, 356558.858, 5645279.727, -46133.17, 6301219.54, 4265.45916769, 12 },
                { "BKG", CologneLat, CologneLng, 356558.858, 5645279.727, -46133.17, 6301219.54, 4265.45916769, 12 },
                { "BKGTopPlusOpen", GateLat, GateLng, 1489199.197, 6894018.358, -20037508.3428, 20037508.3428, 4265.45916769956, 17 },
                { "WMTSProjection", GateLat, GateLng, 1489199.197, 6894018.358, -20037508.3428, 20037508.3428, 4265.45916769956, 17 },
                { "WMTSProjectionDefault", GateLat, GateLng, 1489199.197, 6894018.358, -20037508.3428, 20037508.3428, 4265.45916769956, 17 },
            };

        private static PureProjection Projection(string name)
        {
            switch (name)
            {
                case "Brandenburg": return WMTSProjectionBrandenburg.Instance;
                case "BrandenburgDOP": return WMTSProjectionBrandenburgDOP.Instance;
                case "MV": return WMTSProjectionMV.Instance;
                case "Sachsen": return WMTSProjectionSachsen.Instance;
                case "SachsenDOP": return WMTSProjectionSachsenDOP.Instance;
                case "NRW": return WMTSProjectionNRW.Instance;
                case "BKG": return WMTSProjectionBKG.Instance;
                case "BKGTopPlusOpen": return WMTSProjectionBKGTopPlusOpen.Instance;
                // The Default row uses the parameterless constructor, while the WMTSProjection row
                // falls to the default branch with an explicit spherical Mercator Proj4 string;
                // both rows expect the same results.
                case "WMTSProjectionDefault": return new WMTSProjection();
                default:
                    return new WMTSProjection
                    {
                        Proj4 = "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext +no_defs"
                    };
            }
        }

        [Theory]
        [MemberData(nameof(Grids))]
        public void PlaceGoesToItsGridPixelAndBack(string name, double lat, double lng, double easting, double northing,
            double originX, double originY, double scaleDenominator, int zoom)
        {
            PureProjection projection = Projection(name);
            // WMTS scale denominators assume a 0.28 mm rendering pixel, so metres per pixel is the
            // denominator times 0.00028. For example, 1000 gives 0.28 m and 4265.45916769 gives
            // about 1.194 m.
            double resolution = scaleDenominator * 0.00028;

            // Pixel X counts east from the origin and pixel Y counts south from it, which is why
            // the northing check subtracts.
            GPoint pixel = projection.FromLatLngToPixel(lat, lng, zoom);

            // The pixel's corner lies within the pixel, a metre either way, of proj's coordinates.
            Assert.InRange(easting - (originX + pixel.X * resolution), -1, resolution + 1);
            Assert.InRange((originY - pixel.Y * resolution) - northing, -1, resolution + 1);
            // Example for a 0.28 m grid: the easting minus the corner must lie between -1 and 1.28
            // metres, that is, the point is inside the pixel with a metre of slack.
            PointLatLng back = projection.FromPixelToLatLng(pixel.X, pixel.Y, zoom);
            // Degree differences become metres at about 111320 m per degree of latitude, shrunk by
            // the cosine of the latitude for longitude. The limit of 1.5 pixels plus a metre
            // covers the corner's diagonal offset from the point.
            double metresNorth = (back.Lat - lat) * 111320;
            double metresEast = (back.Lng - lng) * 111320 * Math.Cos(lat * Math.PI / 180);
            Assert.InRange(Math.Sqrt(metresNorth * metresNorth + metresEast * metresEast), 0, 1.5 * resolution + 1);
        }

        [Theory]
        [MemberData(nameof(Grids))]
        public void OutsideTheBoundsOrNaNGivesTheOffScreenPoint(string name, double lat, double lng, double easting, double northing,
            double originX, double originY, double scaleDenominator, int zoom)
        {
            PureProjection projection = Projection(name);
            // The point the projections return for input they cannot place.
            var offScreen = new GPoint(-10000, -10000);

            Assert.Equal(offScreen, projection.FromLatLngToPixel(double.NaN, lng, zoom));
            Assert.Equal(offScreen, projection.FromLatLngToPixel(lat, double.NaN, zoom));
            // Latitude -89.9 lies outside the bounds of every grid in the table.
            Assert.Equal(offScreen, projection.FromLatLngToPixel(-89.9, lng, zoom));
            // Longitude 179.9 is used, or 180.9 when the projection's bounds reach past 179, so
            // the point always lies beyond the east edge.
            Assert.Equal(offScreen, projection.FromLatLngToPixel(lat, 179.9 + (projection.Bounds.Right > 179 ? 1 : 0), zoom));
        }

        [Fact]
        public void TileMatrixMaxFollowsTheMatrixSizes()
        {
            // At zoom 20 this grid allows tile indices up to 6797 by 7105; zoom 0 gives 1 by 1.
            Assert.Equal(new GSize(6797, 7105), WMTSProjectionBrandenburgDOP.Instance.GetTileMatrixMaxXY(20));
            Assert.Equal(new GSize(1, 1), WMTSProjectionBrandenburgDOP.Instance.GetTileMatrixMaxXY(0));
            // For the default grid at zoom 14, the maximum index is 2^14 - 1 = 16383 in both
            // directions; NRW differs in width only.
            Assert.Equal(new GSize(16383, 16383), new WMTSProjection().GetTileMatrixMaxXY(14));
            Assert.Equal(new GSize(16333, 16383), WMTSProjectionNRW.Instance.GetTileMatrixMaxXY(14));
            Assert.Equal(new GSize(16383, 16383), WMTSProjectionBKG.Instance.GetTileMatrixMaxXY(14));
            // A two-level matrix list of 3×2 and 6×4 tiles.
            var projection = new WMTSProjection { MatrixSize = new[] { new GSize(3, 2), new GSize(6, 4) } };
            // The maximum is the matrix size less one: 6×4 at zoom 1 gives 5 by 3. A zoom past the
            // end of the list, such as 7, uses the last entry.
            Assert.Equal(new GSize(5, 3), projection.GetTileMatrixMaxXY(1));
            Assert.Equal(new GSize(5, 3), projection.GetTileMatrixMaxXY(7));
            // The pixel size of a level is its tile counts times 256: 6×4 tiles give 1536 by 1024
            // pixels.
            Assert.Equal(new GSize(6 * 256, 4 * 256), projection.GetTileMatrixSizePixel(1));
        }
    }
}
