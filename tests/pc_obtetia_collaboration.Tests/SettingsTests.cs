/*
 * Both password settings must be stored encrypted yet read back unchanged, including the =, & and
 * % characters.
 */
using pc_obtetia_collaboration.Properties;
using Xunit;

namespace pc_obtetia_collaboration.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedPasswordsAreKeptEncrypted()
        {
            Settings.Default.PassWord = "pa=ss&1";
            Settings.Default.PasswordFromWeb = "web%20pw";

            Assert.DoesNotContain("pa=ss", (string)Settings.Default["PassWord"]);
            Assert.DoesNotContain("web", (string)Settings.Default["PasswordFromWeb"]);
            Assert.Equal("pa=ss&1", Settings.Default.PassWord);
            Assert.Equal("web%20pw", Settings.Default.PasswordFromWeb);

            // A stored value that isn't in encrypted form reads back as an empty password.
            Settings.Default["PassWord"] = "plain";
            Assert.Equal("", Settings.Default.PassWord);
        }
    }
}
