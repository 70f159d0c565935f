/*
 * Checks that WMTSProvider and WMSProvider keep their user names and passwords in per-user
 * settings keyed by the lower-cased service URL, with the password stored encrypted by
 * clsFunctions. Setting the serialized Password property to a value that does not decrypt must
 * leave both password forms empty. Every provider gets a fresh random URL from NewAddress, so
 * settings left by earlier runs never match.
 */
using System;
using System.Reflection;
using GMap.Net;
using GMap.Net.MapProviders;
using Xunit;

namespace MapProviders.Tests
{
    /// <summary>
    /// User names and passwords that WMTSProvider and WMSProvider keep in the per-user settings.
    /// </summary>
    public class CredentialsTests
    {
        private static string NewAddress()
        {
            // The random GUID segment makes the settings key unique; the {0}/{1}/{2} placeholders
            // keep the shape of a tile URL.
            return "http://tiles.example/" + Guid.NewGuid().ToString("N") + "/{0}/{1}/{2}.png";
        }

        [Fact]
        public void WmtsCredentialsAreStoredAndThePasswordKeptEncrypted()
        {
            var provider = new WMTSProvider(Guid.NewGuid().ToString(), "wmts") { UrlFormat = NewAddress() };
            provider.UsernameIntern = "mapuser";
            provider.PasswordIntern = "s3cret";

            // This URL differs only in case and a trailing space, yet reads the same credentials,
            // so the settings key ignores case and surrounding spaces.
            var again = new WMTSProvider(Guid.NewGuid().ToString(), "again") { UrlFormat = provider.UrlFormat.ToUpper() + " " };
            Assert.Equal("mapuser", again.UsernameIntern);
            Assert.Equal("s3cret", again.PasswordIntern);
            // Reads the raw stored value from the WMTS-Credentials section under the lower-cased
            // URL, bypassing the provider.
            string stored = clsFunctions.Get34uFormSetting("WMTS-Credentials", provider.UrlFormat.ToLower(), "Password", "");
            Assert.NotEqual("", stored);
            Assert.DoesNotContain("s3cret", stored);
            // The stored value must not contain the password in clear, yet clsFunctions.Decrypt
            // must restore it.
            Assert.Equal("s3cret", clsFunctions.Decrypt(stored));
        }

        /// <summary>
        /// WMSProvider keeps its UsernameIntern and PasswordIntern private.
        /// </summary>
        private static PropertyInfo WmsCredential(string name)
        {
            return typeof(WMSProvider).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        [Fact]
        public void WmsCredentialsAreStoredAndThePasswordKeptEncrypted()
        {
            // WMS credentials are keyed by BasisURL rather than by a URL format.
            var provider = new WMSProvider(Guid.NewGuid().ToString(), "wms") { BasisURL = NewAddress() };
            WmsCredential("UsernameIntern").SetValue(provider, "wmsuser");
            WmsCredential("PasswordIntern").SetValue(provider, "pa55");

            Assert.Equal("wmsuser", WmsCredential("UsernameIntern").GetValue(provider));
            Assert.Equal("pa55", WmsCredential("PasswordIntern").GetValue(provider));
            // The WMS password is stored under the WMS-Credentials section and must not be stored
            // as entered.
            Assert.NotEqual("pa55", clsFunctions.Get34uFormSetting("WMS-Credentials", provider.BasisURL.ToLower(), "Password", ""));
        }

        [Fact]
        public void SerializedPasswordThatCannotBeDecryptedGivesEmptyAndIsCleared()
        {
            // Password takes the encrypted form, as it would come from serialization. The first
            // two values were not produced by Encrypt, and the third was.
            var wmts = new WMTSProvider(Guid.NewGuid().ToString(), "wmts") { UrlFormat = NewAddress(), Password = "plain text" };
            var wms = new WMSProvider(Guid.NewGuid().ToString(), "wms") { BasisURL = NewAddress(), Password = "bm55WUThB4C1mDMcDP==" };
            var kept = new WMTSProvider(Guid.NewGuid().ToString(), "kept") { UrlFormat = NewAddress(), Password = clsFunctions.Encrypt("serialized") };

            // A value that fails to decrypt clears both the stored password and the serialized
            // property.
            Assert.Equal("", wmts.PasswordIntern);
            Assert.Equal("", wmts.Password);
            Assert.Equal("", WmsCredential("PasswordIntern").GetValue(wms));
            Assert.Equal("", wms.Password);
            // An Encrypt result round-trips to the original text.
            Assert.Equal("serialized", kept.PasswordIntern);
        }
    }
}
