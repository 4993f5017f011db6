/*
 * Runs the LAN plug-in through the agent's entry points against adapter folders that each test
 * builds in its own temporary directory. TECHHUB_NET_FOLDER points the WmiHelper at that
 * directory. AddAdapter writes the files that become an adapter's WMI properties, and the tests
 * check which adapters each collection method keeps and how it maps their values. Dynamic data
 * keeps only adapters whose folder name is a real interface on the host, so those tests name the
 * adapter lo and compare against the host's loopback counters.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Common.Utilities.Helpers;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;
using Xunit;

namespace Torritix.TechHub.Plugins.Tests;

public class LANPluginTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly LANPlugin _plugin = new(null);

    /// <summary>
    /// The variable is process-wide, so it stays in force until Dispose clears it.
    /// </summary>
    public LANPluginTests() => Environment.SetEnvironmentVariable("TECHHUB_NET_FOLDER", Path.Combine(_folder, "net"));

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("TECHHUB_NET_FOLDER", null);
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// A speed file of 1000 becomes 1,000,000,000 bit/s in the WmiHelper and 1000 Mbps in the
    /// plug-in. A device adds a device symlink, so the adapter is not virtual and its PnPDeviceID
    /// is the device folder's name. A modalias file becomes its ComponentID.
    /// </summary>
    private void AddAdapter(string name, string device, string modalias, string type = "1", string carrier = "1")
    {
        var adapter = Directory.CreateDirectory(Path.Combine(_folder, "net", name)).FullName;
        foreach (var (file, text) in new[] { ("type", type), ("ifindex", "2"), ("address", "00:11:22:33:44:55"), ("carrier", carrier), ("speed", "1000") })
        {
            File.WriteAllText(Path.Combine(adapter, file), text);
        }
        if (device != null)
        {
            var deviceFolder = Directory.CreateDirectory(Path.Combine(_folder, "devices", device)).FullName;
            Directory.CreateSymbolicLink(Path.Combine(adapter, "device"), deviceFolder);
            if (modalias != null)
            {
                File.WriteAllText(Path.Combine(deviceFolder, "modalias"), modalias);
            }
        }
    }

    /// <summary>
    /// Reads the host interface whose Description is lo and adds its received and sent bytes.
    /// </summary>
    private static long LoopbackBytes()
    {
        var statistics = NetworkInterface.GetAllNetworkInterfaces().Single(i => i.Description == "lo").GetIPStatistics();
        return statistics.BytesReceived + statistics.BytesSent;
    }

    [Fact]
    public void AgentFindsThePluginByItsAttributeAndHandsItThePowerState()
    {
        var pluginType = typeof(LANPlugin).Assembly.GetTypes().Single(type => type.IsDefined(typeof(DtpPluginAttribute)));
        var plugin = (BaseCollectorPlugin)Activator.CreateInstance(pluginType, [null]);
        // Named lo so that dynamic data finds a live host interface for this adapter.
        AddAdapter("lo", "0000:00:1f.6", "pci:v00008086d000015B8");

        plugin.SetSystemGlobal(GlobalProperty.PowerState, PowerStatus.Battery);

        Assert.Equal("{101a51fa-9423-403e-aa09-c35030ed10ac}", pluginType.GetCustomAttribute<DtpPluginAttribute>().Id);
        Assert.Equal(PowerStatus.Battery, plugin.Collect<LANDynamicData>(ItemId.All, default).Single().Data.PowerStatus);
    }

    [Fact]
    public void StaticDataListsTheWiredPhysicalAdaptersWithAComponentId()
    {
        // Only eth0 and eth1 are kept. veth0 has no device link and so is virtual, lo is type 772
        // (loopback) with no device, and eth2 has a device but no modalias and so no ComponentID.
        AddAdapter("eth0", "0000:00:1f.6", "pci:v00008086d000015B8");
        AddAdapter("eth1", "virtio1", "virtio:d00000001v00001AF4");
        AddAdapter("veth0", null, null);
        AddAdapter("lo", null, null, type: "772");
        AddAdapter("eth2", "usb1", null);

        var items = _plugin.Collect<LANStaticData>(ItemId.All, default).OrderBy(item => item.Data.Name).ToList();

        // Item ids are Lan_ plus the PnPDeviceID, and sorting by Name puts eth0 first.
        Assert.Equal(["Lan_0000:00:1f.6", "Lan_virtio1"], items.Select(item => item.ItemId.ToString()));
        Assert.Equal("00:11:22:33:44:55", items[0].Data.MACAddress);
        Assert.Equal("0000:00:1f.6", items[0].Data.DeviceInstanceId);
        // The pci modalias adds PCI, while the virtio one gives only Ethernet and Network Card.
        Assert.Equal(["Ethernet", "Network Card", "PCI"], items[0].Data.Capability);
        Assert.Equal(["Ethernet", "Network Card"], items[1].Data.Capability);
        Assert.Equal("eth1", _plugin.Collect<LANStaticData>(new ItemId("Lan_virtio1"), default).Single().Data.Name);
        Assert.Throws<ArgumentOutOfRangeException>(() => _plugin.Collect<LANStaticData>(new ItemId("Lan_none"), default));
    }

    [Fact]
    public void DynamicDataReadsTheConnectedAdapterThatHasAnInterface()
    {
        AddAdapter("lo", "0000:00:1f.6", "pci:v00008086d000015B8");
        // nosuch0 has a device and a ComponentID but matches no host interface, so dynamic data
        // leaves it out, and asking for its id throws.
        AddAdapter("nosuch0", "virtio1", "virtio:d00000001v00001AF4");

        // The loopback counters are live, so the plug-in's total must fall between readings taken
        // before and after.
        var before = LoopbackBytes();
        var item = _plugin.Collect<LANDynamicData>(ItemId.All, default).Single();
        var after = LoopbackBytes();

        Assert.Equal("Lan_0000:00:1f.6", item.ItemId.ToString());
        Assert.Equal(1000, item.Data.SpeedInMbps);
        Assert.True(item.Data.ConnectionStatus);
        Assert.InRange(item.Data.BytesTotal, before, after);
        // No PowerState global was handed to _plugin, and its power status matches
        // PowerStatusHelper.
        Assert.Equal(PowerStatusHelper.GetCurrentPowerStatus(), item.Data.PowerStatus);
        Assert.Single(_plugin.Collect<LANDynamicData>(new ItemId("Lan_0000:00:1f.6"), default));
        Assert.Throws<ArgumentOutOfRangeException>(() => _plugin.Collect<LANDynamicData>(new ItemId("Lan_virtio1"), default));
    }

    [Fact]
    public void DisconnectedAdapterHasNoSpeedNorBytes()
    {
        // A carrier of 0 becomes MediaConnectState 2 (disconnected), and the speed of 1000 is then
        // reported as 0.
        AddAdapter("lo", "0000:00:1f.6", "pci:v00008086d000015B8", carrier: "0");

        var data = _plugin.Collect<LANDynamicData>(ItemId.All, default).Single().Data;

        Assert.Equal((0, false, 0), (data.SpeedInMbps, data.ConnectionStatus, data.BytesTotal));
    }

    [Fact]
    public void FailedQueryGivesNoItems()
    {
        // With no adapter added, the net folder is missing. The listing throws
        // DirectoryNotFoundException, an IOException that the WmiHelper catches, so Collection
        // stays null and both methods return empty lists.
        Assert.Empty(_plugin.Collect<LANStaticData>(ItemId.All, default));
        Assert.Empty(_plugin.Collect<LANDynamicData>(ItemId.All, default));
    }
}
