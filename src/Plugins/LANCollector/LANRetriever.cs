/*
 * Builds one LANDataItem per physical Ethernet adapter by joining WMI MSFT_NetAdapter objects with
 * .NET NetworkInterface entries. GetLANData runs the WMI query through QueryLANModule, then for
 * each adapter reads ComponentID and PnPDeviceID. Static data comes from a per-instance cache
 * keyed by PnPDeviceID, or is built with GetStaticData on a miss; dynamic data is built with
 * GetDynamicData only when asked. The adapter's InterfaceDescription, stored as the static Name,
 * links a WMI object to its NetworkInterface. A failure for one adapter is logged and that adapter
 * is left out rather than failing the whole call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using Torritix.Client.Framework.Common;
using Torritix.TechHub.Common.Utilities.Helpers;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;
using Torritix.TechHub.Sdk.Common.Utilities.Extensions;
using Torritix.TechHub.Sdk.Common.Utilities.Helpers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;
using Torritix.TechHub.Sdk.Exceptions;

namespace Torritix.TechHub.Plugins;

public interface ILANRetriever
{
    List<LANDataItem> GetLANData(PowerStatus currentPowerStatus, bool getDynamicData = false);
}
    
public class LANRetriever : DebugExProperty, ILANRetriever
{
    private readonly IDtpLog _log;
    /// <summary>
    /// Lives as long as the retriever, so name, MAC address and capabilities are read once per
    /// PnPDeviceID and reused on later calls.
    /// </summary>
    private readonly Dictionary<string, LANStaticData> _staticDataCache = new Dictionary<string, LANStaticData>();
    

    public LANRetriever(IDtpLog log) : base(log)
    {
        _log = log;
    }
    /// <summary>
    /// Returns null when either source reports no adapters; otherwise a list that is empty if every
    /// adapter was skipped.
    /// </summary>
    public List<LANDataItem> GetLANData(PowerStatus currentPowerStatus, bool getDynamicData)
    {
        //Get Ethernet(LAN) namespace class device list
        List<ManagementObject> enetDevObjList = QueryLANModule("MSFT_NetAdapter");

        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        if (networkInterfaces == null || networkInterfaces.Length == 0
            || enetDevObjList == null || enetDevObjList.Count == 0)
        {
            return null;
        }
        // Keyed by NetworkInterface.Description so it can be looked up with the WMI
        // InterfaceDescription kept in LANStaticData.Name.
        var interfaceInformationMap = new Dictionary<string, NetworkInterface>();
        networkInterfaces.ForEach((intf) => { interfaceInformationMap.Add(intf.Description, intf); });
        
        var outputLANData = new List<LANDataItem>(enetDevObjList.Count);
            
        foreach (ManagementObject pnpEntityObj in enetDevObjList)
        {
            string componentId = "N/A";
            string pnpDeviceId;

            try
            {
                //Query current lan Component ID data
                componentId = pnpEntityObj.GetValueOrDefault<string>("ComponentID");
                // An empty ComponentID is treated like a read failure: the throw lands in the
                // catch below, which logs and skips the adapter.
                if (string.IsNullOrEmpty(componentId))
                {
                    throw new DtpException("invalid ComponentID");
                }

                pnpDeviceId = pnpEntityObj.GetValueOrDefault<string>("PnPDeviceID");
            }
            catch (Exception e)
            {
                // Log this LAN error, and then skip this LAN
                _log.Error(LANPlugin.ErrorMessage)
                    .Debug($"{nameof(GetLANData)}: Fail to get this {componentId} info: {e}");
                continue;
            }

            //if not cached yet
            if (!_staticDataCache.TryGetValue(pnpDeviceId, out LANStaticData item))
            {
                // A null result is not cached, so a failing adapter is tried again on the next
                // call.
                item = GetStaticData(componentId, pnpEntityObj);
                
                //If item is null, skip to next iteration
                if (item == null)
                {
                    _log.Error(LANPlugin.ErrorMessage)
                        .Debug($"{nameof(GetLANData)}: Fail to get this {componentId} info, skip to next.");
                    continue; 
                }

                item.DeviceInstanceId = pnpDeviceId;
                _staticDataCache.Add(pnpDeviceId, item);
            }
                
            LANDynamicData lanDynamicData = null;
            if (getDynamicData)
            {
                interfaceInformationMap.TryGetValue(item.Name, out NetworkInterface adapter);
                // GetDynamicData runs only when a matching interface exists; a miss or a null
                // result drops the whole item, static part included, from this collection.
                if (adapter == null || (lanDynamicData = GetDynamicData(adapter, pnpEntityObj, currentPowerStatus)) == null)
                {
                    // Log this LAN error, and then skip this LAN
                    _log.Error(LANPlugin.ErrorMessage)
                        .Debug($"{nameof(GetLANData)}: Fail to get this {componentId} info, skip to next.");
                    continue;
                }
            }

            // The ID is built from the PnPDeviceID, so it stays stable across calls; DynamicData
            // stays null when getDynamicData is false.
            var lanDataItem = new LANDataItem
            {
                ItemId = new ItemId($"Lan_{pnpDeviceId}"),
                CollectionTime = DateTimeOffset.UtcNow,
                StaticData = item,
                DynamicData = lanDynamicData
            };
            outputLANData.Add(lanDataItem);
            
        }

        return outputLANData;
    }

    private LANStaticData GetStaticData(string componentId, ManagementObject pnpEntityObj)
    {
        try
        {
            var name = pnpEntityObj.GetValueOrDefault<string>("InterfaceDescription");
            // The loop below inserts a colon every two characters, stepping by 3 to pass each
            // inserted colon: 001122334455 becomes 00:11:22:33:44:55 and stops without a trailing
            // colon once i reaches the length. A null value throws there and the catch returns
            // null.
            var macAddress = pnpEntityObj.GetValueOrDefault<string>("PermanentAddress");
            var capability = new List<string> { "Ethernet", "Network Card" };
            
            // ToLower makes the check case-insensitive, so PCI and pci both add the capability.
            if (componentId.ToLower().Contains("pci"))
            {
                capability.Add("PCI");
            }
            //For readable
            for (int i = 2; i < macAddress.Length; macAddress = macAddress.Insert(i, ":"), i = i + 3) { }
                
            var item = new LANStaticData
            {
                Name = name,
                MACAddress = macAddress
            };
            item.Capability.AddRange(capability);
            return item;
        }
        catch (Exception e)
        {
            // Log this LAN error, and then skip this LAN
            _log.Error(LANPlugin.ErrorMessage)
                .Debug($" An exception occurred while creating {nameof(GetStaticData)} : {e}");
            return null;
        }
    }

    private LANDynamicData GetDynamicData(NetworkInterface intf, ManagementObject pnpEntityObj, PowerStatus currentPowerStatus)
    {
        try
        {
            // Unless MediaConnectState equals ConnectStatus.Connected, these defaults are
            // returned: zero bytes, zero speed, status false.
            long dataTotalBytes = 0;
            long linkSpeedMbps = 0;
            bool status = false;
            //Get current LAN data
            if (pnpEntityObj.GetValueOrDefault<int>("MediaConnectState",0) == (int)ConnectStatus.Connected)
            {
                dataTotalBytes = GetTotalDataBytes(intf);
                status = true;
                // Integer division, e.g. a Speed of 1000000000 gives 1000; fractions are dropped,
                // so 500000 gives 0.
                linkSpeedMbps = pnpEntityObj.GetValueOrDefault<long>("Speed", 0) / 1000000;
            }
                
            // A passed PowerStatus of None falls back to PowerStatusHelper; any other value is
            // used as given.
            return new LANDynamicData()
                        {
                            SpeedInMbps = linkSpeedMbps,
                            ConnectionStatus = status,
                            BytesTotal = dataTotalBytes,
                            PowerStatus = currentPowerStatus != PowerStatus.None ? currentPowerStatus : PowerStatusHelper.GetCurrentPowerStatus()
                        };
        }
        catch (Exception e)
        {
            // Log this LAN error, and then skip this LAN
            _log.Error(LANPlugin.ErrorMessage)
                .Debug($" An exception occurred while creating {nameof(GetDynamicData)} : {e}");
            return null;
        }
    }

    private List<ManagementObject> QueryLANModule(string className)
    {
        // Disposed when the method returns; results are gathered with ToList before then.
        using var wmiHelper = new WmiHelper(null, null, ".");
        // In WQL LIKE, 'ethernet_%' keeps names starting with ethernet followed by any one
        // character, and Virtual = 'False' excludes virtual adapters.
        wmiHelper.ConnectAndQueryObjects("root\\StandardCimv2", $"{className} WHERE InterfaceName Like 'ethernet_%' AND Virtual = 'False'", false);
        List<ManagementObject> lanModules = wmiHelper.Collection?.OfType<ManagementObject>().ToList();
        // A null Collection is passed on as null, which GetLANData treats as no adapters.
        if (lanModules == null)
        {
            _log.Error(LANPlugin.ErrorMessage)
                .Debug($"Unknown error during WMI query, class: {className}");
        }
        return lanModules;
    }

    /// <summary>
    /// Retrieve LAN interface total data bytes transferred or received.
    /// </summary>
    /// <param name="currentInterface">A <see cref="NetworkInterface"/></param>
    private long GetTotalDataBytes(NetworkInterface currentInterface)
    {
        // Sums received and sent bytes from the interface's IP statistics; returning 0 on failure
        // keeps the adapter rather than skipping it.
        try
        {
            IPInterfaceStatistics ipStatistics = currentInterface.GetIPStatistics();
            return ipStatistics.BytesReceived + ipStatistics.BytesSent;
        }
        catch (Exception e)
        {
            // Log this LAN error, and then skip this LAN
            _log.Error(LANPlugin.ErrorMessage)
                .Debug($"{nameof(GetTotalDataBytes)}: An exception occurred : {e}");
            return 0;
        }
    }
}
