using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resto.Front.Api.MelviTia.Tests
{
    public class StartTests
    {
        [Fact]
        public void GoodSettingsStartThePluginAndShowTheStartedMessage()
        {
            using (var host = new PluginHost())
            {
                Assert.False(PluginContext.IsShutDown);
                Assert.Equal(new[] { "Plugin MelviTiaV" + ThisAssembly.AssemblyVersion + " is started successfully" }, host.Operations.NotificationMessages);
                Assert.Empty(host.Operations.WarningMessages);
            }
        }
    }
}
