// Stand-in for the TechHub collector base class, which can't be had here. It also holds the agent's way in:
// handing a [SystemGlobal] property its value and calling the [CollectionMethod]s.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.PluginInterfaces.Instrumentation;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Common.Utilities.BaseClasses;

public abstract class BaseCollectorPlugin
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    protected BaseCollectorPlugin(string logId)
    {
    }

    public IEnumerable<MethodInfo> CollectionMethods =>
        GetType().GetMethods(Members).Where(method => method.IsDefined(typeof(CollectionMethodAttribute)));

    public void SetSystemGlobal(GlobalProperty property, object value) =>
        GetType().GetProperties(Members).FirstOrDefault(p => p.GetCustomAttribute<SystemGlobalAttribute>()?.Property == property)?.SetValue(this, value);

    public IList Collect(MethodInfo method, ItemId itemId, CancellationToken cancellationToken) =>
        (IList)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, [itemId, cancellationToken], null);

    public List<CollectionDatatypeItem<T>> Collect<T>(ItemId itemId, CancellationToken cancellationToken) =>
        (List<CollectionDatatypeItem<T>>)Collect(CollectionMethods.Single(m => m.ReturnType == typeof(List<CollectionDatatypeItem<T>>)), itemId, cancellationToken);
}
