// Stand-in for the TechHub SDK's WmiHelper: there is no WMI on Linux, so it answers MSFT_NetAdapter queries
// from the adapter folders under /sys/class/net, or under the folder that TECHHUB_NET_FOLDER names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace Torritix.TechHub.Sdk.Common.Utilities.Helpers;

public class WmiHelper : IDisposable
{
    public WmiHelper(string user, string password, string machine)
    {
    }

    public List<ManagementObject> Collection { get; private set; }

    public void ConnectAndQueryObjects(string wmiNamespace, string query, bool enumerateDeep)
    {
        var parts = Regex.Split(query.Trim(), @"\s+WHERE\s+|\s+AND\s+", RegexOptions.IgnoreCase);
        // Only conditions of the form Name = 'text' or Name LIKE 'text' joined by AND are parsed,
        // unlike WQL, which also takes OR and other operators; any other condition returns here
        // and leaves Collection as it was.
        var conditions = parts.Skip(1).Select(c => Regex.Match(c, @"^(\w+)\s*(=|LIKE)\s*'([^']*)'$", RegexOptions.IgnoreCase)).ToList();
        if (conditions.Any(condition => !condition.Success))
        {
            return;
        }
        try
        {
            var folder = Environment.GetEnvironmentVariable("TECHHUB_NET_FOLDER") ?? "/sys/class/net";
            var adapters = parts[0] == "MSFT_NetAdapter" ? Directory.GetDirectories(folder).Select(ReadAdapter) : [];
            Collection = adapters.Where(adapter => conditions.All(condition => Matches(adapter, condition))).ToList();
        }
        catch (IOException)
        {
        }
    }

    public void Dispose()
    {
    }

    private static bool Matches(ManagementObject adapter, Match condition)
    {
        var value = Convert.ToString(adapter[condition.Groups[1].Value]);
        var pattern = condition.Groups[3].Value;
        return condition.Groups[2].Value == "="
            ? string.Equals(value, pattern, StringComparison.OrdinalIgnoreCase)
            : Regex.IsMatch(value, $"^{Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".")}$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }

    private static ManagementObject ReadAdapter(string folder)
    {
        string Read(string file)
        {
            try
            {
                return File.ReadAllText(Path.Combine(folder, file)).Trim();
            }
            catch (IOException)
            {
                return null;
            }
        }

        var device = new FileInfo(Path.Combine(folder, "device")).LinkTarget;
        var kind = Directory.Exists(Path.Combine(folder, "wireless")) ? "wireless" : Read("type") switch { "1" => "ethernet", "772" => "loopback", _ => "other" };
        return new ManagementObject
        {
            ["InterfaceName"] = $"{kind}_{Read("ifindex")}",
            ["Virtual"] = device == null,
            ["InterfaceDescription"] = Path.GetFileName(folder),
            ["PermanentAddress"] = Read("address")?.Replace(":", "").ToUpperInvariant(),
            ["ComponentID"] = Read("device/modalias"),
            ["PnPDeviceID"] = Path.GetFileName(device),
            ["MediaConnectState"] = Read("carrier") switch { "1" => 1u, "0" => 2u, _ => 0u },
            ["Speed"] = ulong.TryParse(Read("speed"), out var speed) ? speed * 1_000_000 : 0UL
        };
    }
}
