// Stand-in for the TechHub SDK's log, which can't be had here: it writes to standard error.
using System;

namespace Torritix.TechHub.Sdk.Common.Utilities.Logging;

public class DtpLog(string logId) : IDtpLog
{
    public static IDtpLog Create(string logId) => new DtpLog(logId);

    public IDtpLog Error(string message) => Write("ERROR", message);

    public IDtpLog Debug(string message) => Write("DEBUG", message);

    private IDtpLog Write(string level, string message)
    {
        Console.Error.WriteLine($"{logId} {level}: {message}");
        return this;
    }
}
