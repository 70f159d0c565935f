using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using GMap.NET;
using Microsoft.Win32;

namespace GMap.Net
{
    /// <summary>
    /// The providers' shared helpers: per-user settings, stored passwords, and downloads with
    /// authentication.
    /// </summary>
    public static class clsFunctions
    {
        public enum eAuthType
        {
            None,
            Basic,
            Bearer
        }

        private const string SettingsKey = @"Software\34u\";
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("GMap.Net.clsFunctions");

        /// <summary>
        /// A per-user setting under HKEY_CURRENT_USER\Software\34u\&lt;section&gt;, named
        /// &lt;key&gt;|&lt;name&gt;.
        /// </summary>
        public static string Get34uFormSetting(string section, string key, string name, string defaultValue)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(SettingsKey + section))
            {
                object value = registryKey == null ? null : registryKey.GetValue(key + "|" + name);
                return value == null ? defaultValue : value.ToString();
            }
        }

        public static void Save34uFormSetting(string section, string key, string name, string value)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(SettingsKey + section))
            {
                registryKey.SetValue(key + "|" + name, value ?? "");
            }
        }

        /// <summary>
        /// Encrypts for the current user (Data Protection API) and gives Base64 text.
        /// </summary>
        public static string Encrypt(string text)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text ?? ""), Entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// The text that Encrypt gave, or "" for text that cannot be decrypted.
        /// </summary>
        public static string Decrypt(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), Entropy, DataProtectionScope.CurrentUser));
            }
            catch (Exception exception) when (exception is FormatException || exception is CryptographicException)
            {
                return "";
            }
        }

        /// <summary>
        /// The response of url as a stream, or null with the error in result.
        /// </summary>
        public static Stream GetStreamFromURL(string url, IWebProxy proxy, ref string result, eAuthType authType, string user,
            string password, string accessToken)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                if (proxy != null) request.Proxy = proxy;
                if (authType == eAuthType.Basic)
                {
                    request.Headers[HttpRequestHeader.Authorization] = "Basic " +
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
                }
                else if (authType == eAuthType.Bearer)
                {
                    request.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
                }

                var data = new MemoryStream();
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    stream.CopyTo(data);
                }
                data.Position = 0;
                result = "";
                return data;
            }
            catch (Exception exception) when (exception is WebException || exception is IOException || exception is UriFormatException ||
                                              exception is NotSupportedException)
            {
                result = exception.Message;
                return null;
            }
        }

        /// <summary>
        /// The tile at url, with the image at urlOverlay (when given) drawn over it; null when a
        /// download fails.
        /// </summary>
        public static PureImage GetTileImageUsingHttp(string url, PureImageProxy tileImageProxy, IWebProxy proxy, eAuthType authType,
            string user, string password, string urlOverlay, string accessToken)
        {
            string result = "";
            Stream tile = GetStreamFromURL(url, proxy, ref result, authType, user, password, accessToken);
            if (tile == null) return null;
            if (string.IsNullOrEmpty(urlOverlay)) return tileImageProxy.FromStream(tile);

            Stream overlay = GetStreamFromURL(urlOverlay, proxy, ref result, authType, user, password, accessToken);
            if (overlay == null) return null;
            // A palette tile gives no Graphics, so the overlay is drawn onto a copy of the same size,
            // which new Bitmap(Image) makes as 32-bit ARGB (as WMSProvider does for its layers).
            using (var tileImage = Image.FromStream(tile))
            using (var image = new Bitmap(tileImage))
            using (var overlayImage = Image.FromStream(overlay))
            using (var merged = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.DrawImage(overlayImage, 0, 0, image.Width, image.Height);
                }
                image.Save(merged, ImageFormat.Png);
                return tileImageProxy.FromArray(merged.ToArray());
            }
        }
    }
}
