// Stand-in for the TechHub data type PowerStatus, which can't be had here.
namespace Torritix.TechHub.Datatypes;

public enum PowerStatus
{
    None,
    AC,
    Battery
}
