// Stand-in for DotSpatial (not served here): ProjectionInfo.FromProj4String and
// Reproject.ReprojectPoints for the proj4 strings that the map providers of GMapNet use (longlat, utm,
// tmerc and merc on WGS84, GRS80, Bessel or a sphere, with the WGS84 or Potsdam datum), handed on
// to ProjNET; and DotSpatial.Serialization's Serialize attribute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        private static readonly CoordinateSystemFactory Factory = new CoordinateSystemFactory();
        private string _proj4;

        internal CoordinateSystem CoordinateSystem { get; private set; }

        public string ToProj4String()
        {
            return _proj4;
        }

        public static ProjectionInfo FromProj4String(string proj4)
        {
            Dictionary<string, string> p = proj4.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(token => token.TrimStart('+').Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : "");
            Func<string, double, double> number = (key, fallback) =>
                p.ContainsKey(key) ? double.Parse(p[key], CultureInfo.InvariantCulture) : fallback;

            // +a/+b (as web Mercator gives with +nadgrids=@null) shape only the projection: the
            // places stay on WGS84 with no datum shift.
            var parameters = new List<ProjectionParameter>();
            if (p.ContainsKey("a"))
            {
                parameters.Add(new ProjectionParameter("semi_major", number("a", 0)));
                parameters.Add(new ProjectionParameter("semi_minor", number("b", number("a", 0))));
            }

            Ellipsoid ellipsoid;
            string ellps = p.ContainsKey("ellps") ? p["ellps"].ToLowerInvariant() : "wgs84";
            // Only GRS80, Bessel and WGS84 are known here, with WGS84 used when +ellps is absent,
            // and any other name throws. DotSpatial's own proj4 parser knows many more ellipsoids.
            if (ellps == "grs80") ellipsoid = Ellipsoid.GRS80;
            else if (ellps == "bessel") ellipsoid = Factory.CreateFlattenedSphere("Bessel 1841", 6377397.155, 299.1528128, LinearUnit.Metre);
            else if (ellps == "wgs84") ellipsoid = Ellipsoid.WGS84;
            else throw new NotSupportedException("Ellipsoid " + ellps);

            // The datum's shift to WGS84: none for WGS84, Potsdam's as proj defines it.
            string datum = p.ContainsKey("datum") ? p["datum"].ToLowerInvariant() : "wgs84";
            Wgs84ConversionInfo toWgs84;
            // Any +datum other than potsdam or wgs84 throws here, and a +towgs84 key is read by
            // nothing. DotSpatial, by contrast, applies +towgs84 shifts.
            if (datum == "potsdam") toWgs84 = new Wgs84ConversionInfo(598.1, 73.7, 418.2, 0.202, 0.045, -2.455, 6.7);
            else if (datum == "wgs84") toWgs84 = new Wgs84ConversionInfo();
            else throw new NotSupportedException("Datum " + datum);

            HorizontalDatum horizontalDatum = Factory.CreateHorizontalDatum(datum, DatumType.HD_Geocentric, ellipsoid, toWgs84);
            GeographicCoordinateSystem geographic = Factory.CreateGeographicCoordinateSystem(datum + " longlat", AngularUnit.Degrees,
                horizontalDatum, PrimeMeridian.Greenwich, new AxisInfo("Lon", AxisOrientationEnum.East), new AxisInfo("Lat", AxisOrientationEnum.North));

            string proj = p["proj"];
            string className;
            if (proj == "longlat")
            {
                return new ProjectionInfo { _proj4 = proj4, CoordinateSystem = geographic };
            }
            if (proj == "utm")
            {
                className = "Transverse_Mercator";
                parameters.Add(new ProjectionParameter("latitude_of_origin", 0));
                parameters.Add(new ProjectionParameter("central_meridian", -183 + 6 * number("zone", 0)));
                parameters.Add(new ProjectionParameter("scale_factor", 0.9996));
                parameters.Add(new ProjectionParameter("false_easting", 500000));
                parameters.Add(new ProjectionParameter("false_northing", p.ContainsKey("south") ? 10000000 : 0));
            }
            else if (proj == "tmerc" || proj == "merc")
            {
                className = proj == "tmerc" ? "Transverse_Mercator" : "Mercator_1SP";
                parameters.Add(new ProjectionParameter("latitude_of_origin", number("lat_0", 0)));
                parameters.Add(new ProjectionParameter("central_meridian", number("lon_0", 0)));
                parameters.Add(new ProjectionParameter("scale_factor", number("k", number("k_0", 1))));
                parameters.Add(new ProjectionParameter("false_easting", number("x_0", 0)));
                parameters.Add(new ProjectionParameter("false_northing", number("y_0", 0)));
            }
            else
            {
                // Any other proj4 projection throws here, whereas DotSpatial's FromProj4String
                // accepts many more.
                throw new NotSupportedException("Projection " + proj);
            }

            IProjection projection = Factory.CreateProjection(proj, className, parameters);
            return new ProjectionInfo
            {
                _proj4 = proj4,
                CoordinateSystem = Factory.CreateProjectedCoordinateSystem(proj4, geographic, projection, LinearUnit.Metre,
                    new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North))
            };
        }
    }

    public static class Reproject
    {
        private static readonly CoordinateTransformationFactory Factory = new CoordinateTransformationFactory();

        /// <summary>
        /// Reprojects numPoints x,y pairs of xy in place, from startIndex on; z is left as it is.
        /// </summary>
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            MathTransform transform = Factory.CreateFromCoordinateSystems(source.CoordinateSystem, dest.CoordinateSystem).MathTransform;
            for (int i = startIndex; i < startIndex + numPoints; i++)
            {
                double x = xy[2 * i], y = xy[2 * i + 1];
                transform.Transform(ref x, ref y);
                xy[2 * i] = x;
                xy[2 * i + 1] = y;
            }
        }
    }
}

namespace DotSpatial.Serialization
{
    /// <summary>
    /// Marks a member to be serialized under the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SerializeAttribute : Attribute
    {
        public SerializeAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
