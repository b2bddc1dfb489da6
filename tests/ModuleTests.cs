/*
 * Tests the process-wide start-up and tear-down state of the module. Creating a CClasseWDL starts
 * it, OnAppDomainExit tears it down, and gInitModule restarts it. The tests run in sequence, and
 * each one leaves the module initialized so the next starts from that state.
 */
using System;
using System.IO;
using CrtImplementationDetails;
using Xunit;

// The module, the VM and the value runtime are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WL.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void FirstUseOfCClasseWDLStartsTheModuleOnce()
        {
            // A second construction does not start the module again, so domainCount stays at 1.
            new CClasseWDL();
            new CClasseWDL();
            Assert.Equal(1, Module1.domainCount);
            Assert.Equal(__enative_startup_state.__initialized, Module1.__native_startup_state);
            Assert.True(Module1.nativeInitialized && Module1.perProcessInitialized && Module1.domainInitialized == 1);
        }

        [Fact]
        public void AppDomainExitTearsDownOnceAndEndsTheVM()
        {
            new CClasseWDL();
            string sWDL = Path.GetTempFileName();
            CClasseWDL.InitVM("", sWDL, 0, 0);

            // A second exit call still leaves the count at 0.
            Module1.OnAppDomainExit(null, EventArgs.Empty);
            Module1.OnAppDomainExit(null, EventArgs.Empty);

            Assert.Equal(0, Module1.domainCount);
            Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
            Assert.False(Module1.nativeInitialized || Module1.perProcessInitialized || Module1.ownsNativeStartup);
            Assert.Throws<Exception>(() => CClasseWDL.AppelMethodeStatique(1, 1, 0));

            // Restarting here puts the module back for the tests that follow.
            Module1.gInitModule();
            Assert.Equal(1, Module1.domainCount);
            Assert.Equal(__enative_startup_state.__initialized, Module1.__native_startup_state);
        }

        [Fact]
        public void FailedStartThrowsTheLoadExceptionAndGivesTheCountBack()
        {
            new CClasseWDL();
            // Forcing the state to initializing makes the start fail with a ModuleLoadException
            // wrapping InvalidOperationException, while the count keeps its value of 1. The
            // finally block restores the state so later tests still run.
            Module1.__native_startup_state = __enative_startup_state.__initializing;
            try
            {
                ModuleLoadException e = Assert.Throws<ModuleLoadException>(() => Module1.gInitModule());
                Assert.IsType<InvalidOperationException>(e.InnerException);
                Assert.Equal("The C++ module failed to load.\n", e.Message);
                Assert.Equal(1, Module1.domainCount);
            }
            finally
            {
                Module1.__native_startup_state = __enative_startup_state.__initialized;
            }
        }
    }
}
