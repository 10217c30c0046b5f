/*
 * Registers the collaboration link protocol for the current user, checks the keys that let a link
 * launch the app, then deletes them again.
 */
using Microsoft.Win32;
using pc_obtetia_collaboration.control.registery;
using Xunit;

namespace pc_obtetia_collaboration.Tests
{
    public class RegisteryTests
    {
        [Fact]
        public void RegeditOpenCommandRegistersTheProtocol()
        {
            Registery.RegeditOpenCommand();

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Classes\collaboration"))
            using (RegistryKey command = key.OpenSubKey(@"shell\open\command"))
            {
                Assert.Equal("", key.GetValue("URL Protocol"));
                // The command must be a quoted program path followed by the quoted link argument.
                Assert.Matches("^\"[^\"]+\" \"%1\"$", (string)command.GetValue(""));
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\collaboration");
        }
    }
}
