// Stand-in for the TechHub system global attribute, which can't be had here.
using System;

namespace Torritix.TechHub.Common.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class SystemGlobalAttribute(GlobalProperty property) : Attribute
{
    public GlobalProperty Property { get; } = property;
}
