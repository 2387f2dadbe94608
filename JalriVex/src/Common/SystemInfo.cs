using System;
using System.Security.Cryptography;
using System.Text;

namespace JalriVex.Common
{
    /// <summary>
    /// Facts about this computer. ComputerStamp keys the config cipher and names the SQL database,
    /// so it stays the same across starts and holds only upper-case letters and digits.
    /// </summary>
    internal static class SystemInfo
    {
        private static string computerStamp;

        internal static string ComputerStamp
        {
            get
            {
                if (computerStamp == null)
                {
                    string facts = Environment.MachineName + "|" + Environment.ProcessorCount + "|" + Environment.Is64BitOperatingSystem + "|" + Environment.OSVersion.Platform;
                    using (var sha = SHA256.Create())
                    {
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(facts));
                        computerStamp = BitConverter.ToString(hash, 0, 8).Replace("-", "").ToUpperInvariant();
                    }
                }
                return computerStamp;
            }
        }

        internal static string sysInfoAll =>
            $"MachineName={Environment.MachineName}; OS={Environment.OSVersion}; 64bitOS={Environment.Is64BitOperatingSystem}; " +
            $"Processors={Environment.ProcessorCount}; CLR={Environment.Version}; User={Environment.UserName}";
    }
}
