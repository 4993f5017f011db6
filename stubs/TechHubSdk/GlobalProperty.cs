// Stand-in for the TechHub system globals, which can't be had here.
namespace Torritix.TechHub.Common;

public enum GlobalProperty
{
    PowerState
}
