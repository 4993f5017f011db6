// Stand-in for the TechHub plug-in attribute, which can't be had here.
using System;

namespace Torritix.TechHub.Common.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class DtpPluginAttribute(string id, string name, string description) : Attribute
{
    public string Id { get; } = id;

    public string Name { get; } = name;

    public string Description { get; } = description;
}
