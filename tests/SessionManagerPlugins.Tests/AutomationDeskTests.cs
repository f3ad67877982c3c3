using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class AutomationDeskTests
    {
        [Fact]
        public void ProductAndStartCheck()
        {
            using (Installation installation = new Installation("AutomationDesk", "AutomationDesk:24.1", "AutomationDeskTutorial:24.1"))
            {
                string output = installation.Run("products");
                Assert.Contains("GetProduct: torneTec.AutomationDesk.SessionManagerPlugin.Products.AutomationDesk", output);
                Assert.Contains("CanStart: True ()", output);
                Assert.Contains("Info ProcessID: 0", output);
                Assert.Contains("Product AutomationDeskTutorial 24.1\n  GetProduct: null", output.Replace("\r", ""));
            }
        }
    }
}
