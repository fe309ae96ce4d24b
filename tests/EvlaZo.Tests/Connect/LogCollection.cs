using Xunit;

namespace EvlaZo.Tests.Connect
{
    /// <summary>The Log.dll stand-in writes to one path at a time: tests that read it run apart.</summary>
    [CollectionDefinition("Log", DisableParallelization = true)]
    public class LogCollection
    {
    }
}
