// Stand-in for the client framework's DebugExProperty base class, which can't be had here.
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.Client.Framework.Common;

public abstract class DebugExProperty
{
    protected DebugExProperty(IDtpLog log)
    {
    }
}
