/*
 * Fixed facts about one physical adapter; Capability holds tags such as Ethernet, Network Card and
 * PCI.
 */
using System.Collections.Generic;

namespace Torritix.TechHub.Datatypes;

public class LANStaticData
{
    public string Name { get; set; }

    public string MACAddress { get; set; }

    public string DeviceInstanceId { get; set; }

    public List<string> Capability { get; } = [];
}
