/*
 * Calling destroy on the shared manager before any initialization must not throw, and the manager
 * stays uninitialized.
 */
using JCSample.JCWrapper;
using Xunit;

namespace pc_obtetia_collaboration.Tests
{
    public class JCManagerTests
    {
        [Fact]
        public void DestroyBeforeInitializeDoesNothing()
        {
            JCManager.Shared().destroy();

            Assert.False(JCManager.Shared().isInited);
        }
    }
}
