/*
 * Changing readings for one adapter: the link speed in Mbps, link state, bytes received plus sent,
 * and power.
 */
namespace Torritix.TechHub.Datatypes;

public class LANDynamicData
{
    public long SpeedInMbps { get; set; }

    public bool ConnectionStatus { get; set; }

    public long BytesTotal { get; set; }

    public PowerStatus PowerStatus { get; set; }
}
