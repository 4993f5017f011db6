// Stand-in for the TechHub SDK's exception, which can't be had here.
using System;

namespace Torritix.TechHub.Sdk.Exceptions;

public class DtpException(string message) : Exception(message);
