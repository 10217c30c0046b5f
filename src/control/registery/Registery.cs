using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Reflection;

namespace pc_obtetia_collaboration.control.registery
{
    /// <summary>
    /// 注册 collaboration:// 协议（当前用户），网页的 collaboration://login/?userName=…&amp;passWord=… 链接以该链接为第一个参数启动本程序
    /// </summary>
    public static class Registery
    {
        public static void RegeditOpenCommand()
        {
            // The entry assembly is this program's exe; a host without one falls back to the process's own file.
            string exePath = Assembly.GetEntryAssembly()?.Location ?? Process.GetCurrentProcess().MainModule.FileName;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\collaboration"))
            using (RegistryKey command = key.CreateSubKey(@"shell\open\command"))
            {
                key.SetValue("", "URL:collaboration Protocol");
                key.SetValue("URL Protocol", "");
                command.SetValue("", $"\"{exePath}\" \"%1\"");
            }
            Console.WriteLine($"Registery RegeditOpenCommand {exePath}");
        }
    }
}
