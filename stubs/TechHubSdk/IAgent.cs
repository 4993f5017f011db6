// Stand-in for the client framework's agent interface, which can't be had here.
namespace Torritix.Client.Framework.Interfaces;

public interface IAgent;
