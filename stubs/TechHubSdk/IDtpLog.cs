// Stand-in for the TechHub SDK's log, which can't be had here.
namespace Torritix.TechHub.Sdk.Common.Utilities.Logging;

public interface IDtpLog
{
    IDtpLog Error(string message);

    IDtpLog Debug(string message);
}
