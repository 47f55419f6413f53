/*
 * Drives the RecycleBin plug-in through Program.Run and checks what it passes to Create: an
 * Account Delete gives one ma_recyclebin record holding the type name and the id as a string, a
 * task Delete or a lead Update gives none, and a failing Create must come out as
 * InvalidPluginExecutionException.
 */
using System;
using Microsoft.Xrm.Sdk;
using Moq;
using RecycleBinHost;
using Xunit;

namespace RecycleBinTests
{
    public class RecycleBinTests
    {
        [Fact]
        public void DeleteOfAccountCreatesOneRecycleBinRecord()
        {
            Guid id = Guid.NewGuid();
            Entity record = Assert.Single(Program.Run("Delete", new EntityReference("Account", id)));
            Assert.Equal("ma_recyclebin", record.LogicalName);
            Assert.Equal("Account", record["new_entitytype"]);
            Assert.Equal(id.ToString(), record["new_entityid"]);
        }

        [Fact]
        public void OtherEntityOrMessageCreatesNothing()
        {
            Assert.Empty(Program.Run("Delete", new EntityReference("task", Guid.NewGuid())));
            Assert.Empty(Program.Run("Update", new EntityReference("lead", Guid.NewGuid())));
        }

        [Fact]
        public void FailedCreateThrowsInvalidPluginExecutionException()
        {
            // A strict mock's Create throws
            Mock<IOrganizationService> service = new Mock<IOrganizationService>(MockBehavior.Strict);
            // Run uses the service it is given instead of its own recording mock, and a lead
            // Delete, unlike the lead Update above, has to reach Create for this to throw.
            Assert.Throws<InvalidPluginExecutionException>(() => Program.Run("Delete", new EntityReference("lead", Guid.NewGuid()), service.Object));
        }
    }
}
