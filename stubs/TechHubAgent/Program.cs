// Stand-in for the TechHub agent, a Windows service of its maker: it loads the plug-in marked [DtpPlugin],
// hands it the PowerState global and prints what each collection method returns.
// Usage: TechHubAgent [itemId] [powerStatus]
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;

var pluginType = Assembly.Load("LANCollector").GetTypes().Single(type => type.IsDefined(typeof(DtpPluginAttribute)));
var identity = pluginType.GetCustomAttribute<DtpPluginAttribute>();
Console.WriteLine($"{identity.Id} {identity.Name}: {identity.Description}");

var plugin = (BaseCollectorPlugin)Activator.CreateInstance(pluginType, new Agent());
plugin.SetSystemGlobal(GlobalProperty.PowerState, args.Length > 1 ? Enum.Parse<PowerStatus>(args[1], true) : PowerStatus.None);
var itemId = args.Length > 0 ? new ItemId(args[0]) : ItemId.All;
var json = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
foreach (var method in plugin.CollectionMethods)
{
    Console.WriteLine($"{method.Name}:");
    try
    {
        foreach (var item in plugin.Collect(method, itemId, CancellationToken.None))
        {
            Console.WriteLine(JsonSerializer.Serialize(item, json));
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
