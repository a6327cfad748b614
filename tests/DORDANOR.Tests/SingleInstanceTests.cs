/*
 * Checks the named single-instance guard and the case-insensitive lookup of command-line switches
 * on the test host's own arguments. A fresh name is free at the first call, which claims it, so
 * the second call in the same process finds it taken.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace DORDANOR.Tests
{
    public class SingleInstanceTests
    {
        [Fact]
        public void SecondStartSeesTheFirstRunning()
        {
            string name = "DORDANOR.Tests." + Guid.NewGuid();

            Assert.False(SingleInstance.IsInstanceRunning(name));
            Assert.True(SingleInstance.IsInstanceRunning(name));
        }
    }

    public class CmdArgumentsTests
    {
        [Fact]
        public void SwitchesAreFoundWithoutRegardToCase()
        {
            // The test host's own command line: its path is the first argument.
            string first = Environment.GetCommandLineArgs()[0];

            Assert.True(CmdArguments.Contains(first.ToUpper()));
            Assert.False(CmdArguments.Contains(CmdArguments.MINIMIZED));
            Assert.Equal(String.Empty, CmdArguments.GetValue(CmdArguments.UPDATE));
        }
    }
}
