using JalriVex.Cfg;
using JalriVex.UI;
using Xunit;

namespace JalriVex.Tests
{
    public class AdminTests
    {
        public AdminTests()
        {
            ProgramStart.Ensure();
        }

        [Fact]
        public void AdminModusNeedsTheRightPassword()
        {
            Assert.False(Form1.enterAdminModus(""));
            Assert.False(Form1.enterAdminModus("wrong"));
            Assert.False(Settings.IsAdminModus);
            Assert.True(Form1.enterAdminModus(Settings.SupervisorPassword));
            Assert.True(Settings.IsAdminModus);
            Form1.enterAdminModus(null);
            Assert.False(Settings.IsAdminModus);
        }
    }
}
