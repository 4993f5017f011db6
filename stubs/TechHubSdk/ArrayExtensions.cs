// Stand-in for the TechHub SDK's array extensions, which can't be had here.
using System;

namespace Torritix.TechHub.Sdk.Common.Utilities.Extensions;

public static class ArrayExtensions
{
    public static void ForEach<T>(this T[] array, Action<T> action) => Array.ForEach(array, action);
}
