using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Data.SqlServerCe;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Internals;
using System.Xml;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using GMap.Net.MapProviders;

namespace GMap.Net.MapProviders
{
    public class MapTilesOSMProvider : OpenStreetMapProviderBase
    {
        /// <summary>
        /// Starts as a random guid and is replaced only by a guid from Metadata.xml or tblParameter
        /// that IsGUID accepts.
        /// </summary>
        private Guid _Id = Guid.NewGuid();
        private string _Name = "";

        private string _MapTilesFile = "";
        private string _BaseFolder = "";
        /// <summary>
        /// Created only when the tile database exists. It is opened and closed in the constructor,
        /// reopened on demand by GetTileImage and released by Dispose.
        /// </summary>
        private SqlCeConnection _Connection = null;

        public MapTilesOSMProvider(string MapTilesFile, string BaseFolder)
        {
            XmlDocument xRoot;
            XmlNodeList xNodeList;
            SqlCeCommand cmd;
            int minZoom = -1, maxZoom = -1;
            DirectoryInfo objFolderInfo;
            string s = "";

            RefererUrl = "";
            Copyright = "";

            if (BaseFolder.Trim() != "")
                if (Directory.Exists(BaseFolder))
                {
                    objFolderInfo = new DirectoryInfo(BaseFolder);
                    _BaseFolder = BaseFolder;
                    // Tile paths are built by plain string concatenation, so the stored folder
                    // must end in a separator.
                    if (!_BaseFolder.EndsWith("\\")) _BaseFolder += "\\";
                    _MapTilesFile = "";
                    // The provider is named after the last segment of the folder path.
                    _Name = objFolderInfo.Name;

                    // A missing Metadata.xml is written with a fresh guid, so the same folder gets
                    // the same Id on later loads.
                    if (!File.Exists(_BaseFolder + "Metadata.xml")) Microsoft.VisualBasic.FileIO.FileSystem.WriteAllText(_BaseFolder + "Metadata.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><data><guid>" + this.FormatGUID_Std(Guid.NewGuid().ToString()) + "</guid></data>", true);

                    if (File.Exists(_BaseFolder + "Metadata.xml"))
                    {
                        xRoot = new XmlDocument();
                        // No external resources are resolved while the metadata is loaded.
                        xRoot.XmlResolver = null;
                        xRoot.Load(_BaseFolder + "Metadata.xml");
                        xNodeList = xRoot.DocumentElement.SelectNodes("/data");
                        foreach (XmlNode xNode in xNodeList)
                        {
                            if (xNode.SelectNodes("guid").Count > 0)
                            {
                                s = xNode.SelectSingleNode("guid").InnerText;

                                if (IsGUID(s)) _Id = Guid.Parse(s);
                            }
                            if (xNode.SelectNodes("copyright").Count > 0)
                            {
                                s = xNode.SelectSingleNode("copyright").InnerText;
                                Copyright = s.Trim();
                            }
                        }
                    }
                    // Zoom levels come from numerically named subfolders, e.g. folders 10, 12 and
                    // misc give MinZoom 10 and MaxZoom 12; without any such folder the range falls
                    // back to 0..18.
                    foreach (DirectoryInfo objZoomInfo in objFolderInfo.GetDirectories())
                    {
                        if (!Information.IsNumeric(objZoomInfo.Name.Trim())) continue;

                        if (minZoom == -1) minZoom = Conversions.ToInteger(objZoomInfo.Name.Trim());
                        if (Conversions.ToInteger(objZoomInfo.Name.Trim()) < minZoom) minZoom = Conversions.ToInteger(objZoomInfo.Name.Trim());
                        if (Conversions.ToInteger(objZoomInfo.Name.Trim()) > maxZoom) maxZoom = Conversions.ToInteger(objZoomInfo.Name.Trim());
                    }
                    if (minZoom == -1) minZoom = 0;
                    if (maxZoom == -1) maxZoom = 18;

                    MinZoom = minZoom;
                    MaxZoom = maxZoom;
                }

            if (File.Exists(MapTilesFile.Trim()))
            {
                _BaseFolder = "";
                _MapTilesFile = MapTilesFile;
                _Name = System.IO.Path.GetFileNameWithoutExtension(_MapTilesFile);

                // For SQL Server Compact, Max Database Size is given in megabytes.
                _Connection = new SqlCeConnection("Data Source=" + _MapTilesFile.Trim() + "; Max Database Size=4091; Persist Security Info=False; ");
                _Connection.Open();

                cmd = new SqlCeCommand("SELECT Parameter FROM tblParameter WHERE ID_Parameter=1", Connection);
                s = Conversions.ToString(NZ(cmd.ExecuteScalar(), ""));
                if (this.IsGUID(s)) _Id = Guid.Parse(s);

                cmd = new SqlCeCommand("SELECT Parameter FROM tblParameter WHERE ID_Parameter=2", Connection);
                s = Conversions.ToString(NZ(cmd.ExecuteScalar(), ""));
                Copyright = s.Trim();

                // MIN and MAX over an empty tblTiles yield DBNull, so NZ supplies 0 and 18 as the
                // fallback range.
                cmd = new SqlCeCommand("SELECT MIN(Zoom) FROM tblTiles", Connection);
                s = Conversions.ToString(NZ(cmd.ExecuteScalar(), "0"));
                if (Information.IsNumeric(s.Trim())) MinZoom = Conversions.ToInteger(s.Trim());

                cmd = new SqlCeCommand("SELECT MAX(Zoom) FROM tblTiles", Connection);
                s = Conversions.ToString(NZ(cmd.ExecuteScalar(), "18"));
                if (Information.IsNumeric(s.Trim())) MaxZoom = Conversions.ToInteger(s.Trim());
                _Connection.Close();
            }
            using (SHA1CryptoServiceProvider csp = new SHA1CryptoServiceProvider())
            {
                // DbId is the first four bytes of the SHA-1 of the Id, read as a non-negative
                // Int32, so the same guid always gives the same DbId.
                DbId = Math.Abs(BitConverter.ToInt32(csp.ComputeHash(Id.ToByteArray()), 0));
            }
        }

        public SqlCeConnection Connection
        {
            get
            {
                return _Connection;
            }
        }
        public override Guid Id
        {
            get
            {
                // Guid.Empty is swapped for a new random guid on first read, and that guid is kept
                // for later reads.
                if (_Id == Guid.Empty) _Id = Guid.NewGuid();
                return _Id;
            }
        }
        public string BaseFolder
        {
            get
            {
                return _BaseFolder;
            }
        }
        public string MapTilesFile
        {
            get
            {
                return _MapTilesFile;
            }
        }

        public override string Name
        {
            get
            {
                return _Name;
            }
        }

        GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // Lazily creates a one-element array, so the provider acts as its own single
                // overlay.
                if (_overlays == null) _overlays = new GMapProvider[] { this };
                return _overlays;
            }
        }

        /// <summary>
        /// Returns ValueIfNull for both null and DBNull, which ExecuteScalar yields for no row and
        /// for a NULL column respectively.
        /// </summary>
        private object NZ(object oValue, [Optional, DefaultParameterValue("")] object ValueIfNull)
        {
            object NZRet;
            if (oValue == null)
            {
                NZRet = ValueIfNull;
            }
            else if (oValue == DBNull.Value)
            {
                NZRet = ValueIfNull;
            }
            else
            {
                NZRet = oValue;
            }
            return NZRet;
        }
        /// <summary>
        /// Braces are removed first, so a guid with or without braces passes the 36-character
        /// check, while the 32-digit form without hyphens is rejected; other strings must also
        /// parse with Guid.TryParse.
        /// </summary>
        private bool IsGUID(string sGUID)
        {
            Guid gOutGuid = Guid.Empty;

            sGUID = sGUID.Replace("{", "").Replace("}", "").Trim();
            if (sGUID.Length != 36) return false;

            Guid gEmptyGuid = Guid.Empty;
            if (GUID_Equal(sGUID.ToString(), gEmptyGuid.ToString()))
                return true;
            else
            if (!Guid.TryParse(sGUID.Replace("{", "").Replace("}", "").Trim(), out gOutGuid) || (GUID_Equal(gOutGuid.ToString(), gEmptyGuid.ToString()))) return false;

            return true;
        }
        /// <summary>
        /// Both strings are compared after FormatGUID_Std normalisation, so case, braces and single
        /// quotes make no difference; two values that GUID_Empty treats as empty also count as
        /// equal.
        /// </summary>
        private bool GUID_Equal(string sGUID1, string sGUID2)
        {
            if (GUID_Empty(sGUID1) && GUID_Empty(sGUID2)) return true;
            if (string.CompareOrdinal(FormatGUID_Std(sGUID1), FormatGUID_Std(sGUID2)) == 0) return true;

            return false;
        }
        /// <summary>
        /// Blank text, the word NULL in any case, bare braces and Guid.Empty in any formatting all
        /// count as empty.
        /// </summary>
        private bool GUID_Empty(string sGUID)
        {
            if (sGUID.Trim() == "") return true;
            if (sGUID.Trim().ToUpper() == "NULL") return true;
            if (sGUID.Replace("{", "").Replace("}", "").Trim() == "") return true;

            if (string.CompareOrdinal(FormatGUID_Std(sGUID), FormatGUID_Std(Guid.Empty.ToString())) == 0) return true;

            return false;
        }
        /// <summary>
        /// Removes braces and single quotes, upper-cases the rest and wraps it in braces, e.g.
        /// 'ab-1' becomes {AB-1}; null or blank input gives an empty string.
        /// </summary>
        private string FormatGUID_Std(string sGUID)
        {
            if (sGUID == null) return "";

            sGUID = sGUID.Replace("{", "").Replace("}", "").Replace("'", "").ToUpper().Trim();
            if (sGUID.Trim() != "")
            {
                sGUID = "{" + sGUID.Trim() + "}";
                return sGUID;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Closes the connection if it is open, disposes it and clears the field, so a second call
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_Connection != null)
            {
                if (_Connection.State != System.Data.ConnectionState.Closed)
                    _Connection.Close();
                _Connection.Dispose();
                _Connection = null;
            }
        }
        /// <summary>
        /// Tries the folder first and then the database, and returns null when neither source is
        /// available. The PureImage keeps memoryStream as its Data, so the stream is not disposed
        /// here; the temporary GDI+ objects are disposed at the end.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string s;
            SqlCeCommand myCommand;
            string sPath;
            byte[] pureImage;
            PureImage returnImage = null;
            Image oImgFile = null;
            Bitmap map = null;
            Graphics graphics = null;
            MemoryStream memoryStream = new MemoryStream();

            if (BaseFolder.Trim() != "")
                if (Directory.Exists(BaseFolder))
                {
                    // Builds zoom\X\Y without an extension and replaces the backslashes with the
                    // platform's directory separator.
                    sPath = (BaseFolder + zoom + "\\" + pos.X + "\\" + pos.Y).Replace('\\', Path.DirectorySeparatorChar);
                    // Extensions are tried in this order and the first match wins; the image is
                    // re-encoded into memoryStream in the format that matches its extension.
                    if (File.Exists(sPath + ".png"))
                    {
                        sPath += ".png";
                        oImgFile = Image.FromFile(sPath);
                        oImgFile.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else if (File.Exists(sPath + ".jpg"))
                    {
                        sPath += ".jpg";
                        oImgFile = Image.FromFile(sPath);
                        oImgFile.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    else if (File.Exists(sPath + ".jpeg"))
                    {
                        sPath += ".jpeg";
                        oImgFile = Image.FromFile(sPath);
                        oImgFile.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    else if (File.Exists(sPath + ".gif"))
                    {
                        sPath += ".gif";
                        oImgFile = Image.FromFile(sPath);
                        oImgFile.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Gif);
                    }
                    else if (File.Exists(sPath + ".tif"))
                    {
                        sPath += ".tif";
                        oImgFile = Image.FromFile(sPath);
                        oImgFile.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Tiff);
                    }
                    // No file was found, so a 256 x 256 white PNG tile with a blue border is drawn
                    // with the missing tile's path centred on it.
                    if (oImgFile == null)
                    {
                        //Tile erstellen
                        map = new Bitmap(256, 256, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        graphics = Graphics.FromImage(map);
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                        graphics.FillRectangle(new SolidBrush(Color.White), 0, 0, 256, 256);
                        graphics.DrawRectangle(new Pen(Color.Blue, 1), 0, 0, 255, 255);

                        System.Drawing.StringFormat oStringFormat = new System.Drawing.StringFormat();
                        oStringFormat.Alignment = StringAlignment.Center;
                        oStringFormat.LineAlignment = StringAlignment.Center;

                        // The caption says that the file zoom\X\Y.* does not exist.
                        graphics.DrawString("Die Datei\r\n" + zoom + "\\" + pos.X + "\\" + pos.Y + ".*\r\n ist nicht vorhanden.", new System.Drawing.Font("Arial", 10), new SolidBrush(Color.DarkGray), 128, 128, oStringFormat);

                        map.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);

                        // The stream is rewound after saving so the image data can be read from
                        // the start, and again for the returned Data.
                        memoryStream.Position = 0;
                        returnImage = TileImageProxy.FromStream(memoryStream);
                        returnImage.Data = memoryStream;
                        returnImage.Data.Position = 0;

                    }
                    else
                    {
                        memoryStream.Position = 0;
                        returnImage = TileImageProxy.FromStream(memoryStream);
                        returnImage.Data = memoryStream;
                        returnImage.Data.Position = 0;
                    }
                }
            if (File.Exists(MapTilesFile.Trim()))
                if (Connection != null)
                {
                    // Parameters carry the tile key, so the key values stay out of the SQL text.
                    s = "SELECT Data FROM tblTiles WHERE Zoom=@Zoom AND X=@X AND Y=@Y";

                    // The constructor leaves the connection closed, so the first tile request
                    // reopens it, and it then stays open.
                    if (Connection.State == System.Data.ConnectionState.Closed) Connection.Open();
                    myCommand = new SqlCeCommand(s, Connection);
                    myCommand.Parameters.AddWithValue("@Zoom", zoom);
                    myCommand.Parameters.AddWithValue("@X", pos.X);
                    myCommand.Parameters.AddWithValue("@Y", pos.Y);
                    // ExecuteScalar gives null when no row matches (zoom, X, Y), and that leads to
                    // the placeholder below.
                    pureImage = (byte[])myCommand.ExecuteScalar();
                    myCommand.Dispose();

                    if (pureImage == null)
                    {
                        //Tile erstellen
                        map = new Bitmap(256, 256, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        graphics = Graphics.FromImage(map);
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graphics.FillRectangle(new SolidBrush(Color.White), 0, 0, 256, 256);
                        graphics.DrawRectangle(new Pen(Color.Blue, 1), 0, 0, 255, 255);

                        System.Drawing.StringFormat oStringFormat = new System.Drawing.StringFormat();
                        oStringFormat.Alignment = StringAlignment.Center;
                        oStringFormat.LineAlignment = StringAlignment.Center;

                        graphics.DrawString("Die Kartenkachel\r\n" + zoom + "\\" + pos.X + "\\" + pos.Y + ".*\r\n ist nicht vorhanden.", new System.Drawing.Font("Arial", 10), new SolidBrush(Color.DarkGray), 128, 128, oStringFormat);

                        map.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);

                        memoryStream.Position = 0;
                        returnImage = TileImageProxy.FromStream(memoryStream);
                        returnImage.Data = memoryStream;
                        returnImage.Data.Position = 0;

                    }
                    else
                    {
                        // The stored bytes are passed on unchanged, without going through
                        // memoryStream.
                        returnImage = TileImageProxy.FromArray(pureImage);
                    }
                }

            // Releases the decoded file image, the bitmap and the Graphics; each one is null
            // unless its branch ran.
            if (oImgFile != null)
            {
                oImgFile.Dispose();
                oImgFile = null;
            }

            if (map != null)
            {
                map.Dispose();
                map = null;
            }

            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }

            return returnImage;
        }
    }
}
