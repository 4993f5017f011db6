// Stand-in for System.Management's ManagementObject: the registry's package runs on Windows only.
using System.Collections.Generic;

namespace System.Management;

public class ManagementObject
{
    private readonly Dictionary<string, object> _properties = [];

    public object this[string propertyName]
    {
        // An unknown name gives null in this stub, unlike System.Management, which throws.
        get => _properties.GetValueOrDefault(propertyName);
        set => _properties[propertyName] = value;
    }
}
