using System.IO;
using System.Linq;
using Xunit;

namespace GTAV_Zombie.Tests
{
    public class LoadAndMenuTests
    {
        [Fact]
        public void LoadWritesTheDefaultIniWithoutErrors()
        {
            using (var folder = new GameFolder())
            {
                var game = folder.Start();
                Assert.DoesNotContain(game.Output, l => l.StartsWith("[error]"));
                Assert.True(File.Exists(folder.IniPath));
                Assert.Contains("OpenMenu=Z", File.ReadAllText(folder.IniPath));
                Assert.Contains("Creating configuration file...", folder.Log);
            }
        }
    }
}
