// Stand-in for the TechHub power status helper, which can't be had here: it reads the supplies under /sys/class/power_supply.
using System.IO;
using System.Linq;
using Torritix.TechHub.Datatypes;

namespace Torritix.TechHub.Common.Utilities.Helpers;

public static class PowerStatusHelper
{
    private const string PowerSupplyFolder = "/sys/class/power_supply";

    public static PowerStatus GetCurrentPowerStatus() =>
        Directory.Exists(PowerSupplyFolder) && Directory.GetDirectories(PowerSupplyFolder).Any(IsDischarging) ? PowerStatus.Battery : PowerStatus.AC;

    private static bool IsDischarging(string supply) =>
        File.Exists(Path.Combine(supply, "status")) && File.ReadAllText(Path.Combine(supply, "status")).Trim() == "Discharging";
}
