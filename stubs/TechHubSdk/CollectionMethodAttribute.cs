// Stand-in for the TechHub collection method attribute, which can't be had here.
using System;

namespace Torritix.TechHub.Common.Attributes;

[AttributeUsage(AttributeTargets.Method)]
public class CollectionMethodAttribute : Attribute;
