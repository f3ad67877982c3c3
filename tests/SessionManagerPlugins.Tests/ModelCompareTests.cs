/*
 * Exercises the ModelCompare plug-in through an Installation fixture by reading the text that the
 * "products" command prints. The first test expects the product to be startable and running, to
 * name its Matlab\Config folder, and to return null for the viewer product. The second test
 * expects a missing folder to surface as a SessionManagerException that names the path.
 */
using System.IO;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class ModelCompareTests
    {
        [Fact]
        public void ProductStartRunningAndConfigurationFolder()
        {
            using (Installation installation = new Installation("ModelCompare", "ModelCompare:3.1", "ModelCompareViewer:3.1"))
            {
                // Creating the folder before Run makes the report print the path instead of the
                // exception that the second test expects.
                Directory.CreateDirectory(Path.Combine(installation.Root, "Matlab", "Config"));
                installation.StartProcess("Bin/ModelCompare_W");
                string output = installation.Run("products");
                Assert.Contains("GetProduct: torneTec.ModelCompare.SessionManagerPlugin.Products.ModelCompare\n  CanStart: True ()\n  IsRunning: True\n", output);
                Assert.Contains($"Configuration folder: {installation.Root}\\Matlab\\Config\n", output);
                Assert.Contains("Product ModelCompareViewer 3.1\n  GetProduct: null", output);
            }
        }

        [Fact]
        public void MissingConfigurationFolderThrowsWithThePathAndOtherInstallationsDoNotRun()
        {
            using (Installation installation = new Installation("ModelCompare", "ModelCompare:3.1"))
            using (Installation other = new Installation("ModelCompare", "ModelCompare:3.1"))
            {
                // This process is started in the other installation, so this installation must
                // still report IsRunning: False.
                other.StartProcess("Bin/ModelCompare");
                string output = installation.Run("products");
                Assert.Contains("IsRunning: False", output);
                Assert.Contains($"Configuration folder: SessionManagerException: Unable to find the MATLAB configuration folder: {installation.Root}\\Matlab\\Config is missing.", output);
            }
        }
    }
}
