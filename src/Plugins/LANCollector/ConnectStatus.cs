/*
 * Connection states, numbered like MSFT_NetAdapter's MediaConnectState: 0 unknown, 1 connected, 2
 * disconnected.
 */
namespace Torritix.TechHub.Datatypes;

public enum ConnectStatus
{
    Unknown = 0,
    Connected = 1,
    Disconnected = 2
}
