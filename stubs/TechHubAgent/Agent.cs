// Stand-in for the TechHub agent, which can't be had here: what it hands to the plug-ins it creates.
using Torritix.Client.Framework.Interfaces;

internal class Agent : IAgent;
