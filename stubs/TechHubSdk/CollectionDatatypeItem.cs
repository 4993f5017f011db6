// Stand-in for the TechHub collected item, which can't be had here.
using System;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Common.PluginInterfaces.Instrumentation;

public record CollectionDatatypeItem<T>(T Data, ItemId ItemId, DateTimeOffset CollectionTime);
