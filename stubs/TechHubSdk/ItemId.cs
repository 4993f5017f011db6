// Stand-in for the TechHub SDK's ItemId, which can't be had here.
namespace Torritix.TechHub.Sdk.Common.Identifiers;

public record ItemId(string Value)
{
    public static readonly ItemId All = new("all");

    public bool IsAll => this == All;

    public override string ToString() => Value;
}
