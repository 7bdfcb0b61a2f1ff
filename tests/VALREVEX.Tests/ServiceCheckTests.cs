using System.IO;
using VALREVEX.Extensions.ServiceCheck;
using Xunit;

namespace VALREVEX.Tests
{
    public class ServiceCheckTests
    {
        [Fact]
        public void ServiceCheckJob()
        {
            // WMI is absent under Mono, so the query fails and the check reports it.
            var info = new ServiceRegInfo(Path.GetFullPath("VistaNetService.exe"));

            Assert.Equal(CheckResult.Fail, info.ErrorMessage.Res);
            Assert.StartsWith("Could not access Windows Services: ", info.ErrorMessage.Text);
            Assert.Null(info.VnsObject);
            Assert.False(info.IsRegged || info.IsThisPathRegged || info.IsStartupModeCorrect || info.IsReggedProperly);
            // A failed query leaves the registration alone and throws nothing.
            SCRun.Run(Path.GetTempPath());
            Assert.Equal("", new CheckProgress(null, CheckResult.Pending).Text);
        }
    }
}
