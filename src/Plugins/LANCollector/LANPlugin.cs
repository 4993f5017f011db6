/*
 * Exposes Ethernet adapter data through two collection methods, one for static and one for dynamic
 * LAN data, both served by the same LANRetriever. Each call asks the retriever afresh and passes
 * the PowerState global along. The static call does not request dynamic data, so an adapter
 * without a matching network interface still appears there but not in dynamic results. A null from
 * the retriever becomes an empty list, an all-items ID returns every adapter, and any other ID is
 * filtered and must match at least one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.PluginInterfaces.Instrumentation;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins;

[DtpPlugin(Id, Name, Description)]
public class LANPlugin : BaseCollectorPlugin
{
    private const string Id="{101a51fa-9423-403e-aa09-c35030ed10ac}";
    private const string Name="LAN Collector Plugin";
    private const string LogId = "LAN_COLL";
    private const string Description = "Collect the information of Local Area Network(LAN) ";
    private readonly ILANRetriever _retriever;
    internal const string ErrorMessage = "Failure collecting Local Area Network information.";

    public LANPlugin(IAgent agent) : base(LogId)
    {
        // One retriever per plugin instance, so its static-data cache persists across collections.
        _retriever = new LANRetriever(DtpLog.Create(LogId));
    }

    [SystemGlobal(GlobalProperty.PowerState)]
    private PowerStatus PowerState { get; set; }
    
    [CollectionMethod]
    private List<CollectionDatatypeItem<LANStaticData>> CollectLANStaticData(ItemId itemId, CancellationToken cancellationToken)
    {
        List<LANDataItem> lanDatas = _retriever.GetLANData(PowerState);
        if (lanDatas == null)
        {
            return [];
        }

        if (itemId.IsAll)
        {
            return (from lanData in lanDatas 
                    select new CollectionDatatypeItem<LANStaticData>(lanData.StaticData, lanData.ItemId, lanData.CollectionTime)).ToList();
        }
            
        var items = (from lanData in lanDatas 
            where lanData.ItemId == itemId
            select new CollectionDatatypeItem<LANStaticData>(lanData.StaticData, lanData.ItemId, lanData.CollectionTime)).ToList();
        if (!items.Any())
        {
            // A specific ID that matches nothing is reported as an error instead of an empty
            // result.
            throw new ArgumentOutOfRangeException(nameof(itemId), $"This itemId {itemId} does not exist");
        }
        return items;
    }

    [CollectionMethod]
    private List<CollectionDatatypeItem<LANDynamicData>> CollectLanDynamicData(ItemId itemId, CancellationToken cancellationToken)
    {
        // Requests dynamic data too; adapters whose dynamic data fails are dropped, so an ID that
        // works for static collection can still throw below.
        List<LANDataItem> lanDatas = _retriever.GetLANData(PowerState, true);
        if (lanDatas == null)
        {
            return [];
        }

        if (itemId.IsAll)
        {
            return (from lanData in lanDatas 
                select new CollectionDatatypeItem<LANDynamicData>(lanData.DynamicData, lanData.ItemId, lanData.CollectionTime)).ToList();
        }
            
        var items = (from lanData in lanDatas 
            where lanData.ItemId == itemId
            select new CollectionDatatypeItem<LANDynamicData>(lanData.DynamicData, lanData.ItemId, lanData.CollectionTime)).ToList();
        if (!items.Any())
        {
            throw new ArgumentOutOfRangeException(nameof(itemId), $"This itemId {itemId} does not exist");
        }
        return items;
    }
}
