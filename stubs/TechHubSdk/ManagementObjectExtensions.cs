// Stand-in for the TechHub SDK's WMI object extensions, which can't be had here.
using System;
using System.Management;

namespace Torritix.TechHub.Sdk.Common.Utilities.Extensions;

public static class ManagementObjectExtensions
{
    public static T GetValueOrDefault<T>(this ManagementObject managementObject, string propertyName, T defaultValue = default) =>
        managementObject[propertyName] is { } value ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
}
