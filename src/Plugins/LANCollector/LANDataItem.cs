/*
 * Carries one adapter's item ID, collection time, and static and dynamic data from a single
 * retrieval.
 */
using System;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Plugins;

public class LANDataItem
{   
    public ItemId ItemId { get; set; }
    public DateTimeOffset CollectionTime { get; set; }

    public LANStaticData StaticData { get; set; }

    public LANDynamicData DynamicData { get; set; }
}
