/*
 * Checks a program by calling its entry point through reflection with name and value arguments,
 * then reading a performance counter to see what it published.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Xunit;

namespace ZennoFen.Tests {
    // One class, so the tests never run side by side against the same counter.
    public class ProgramTests {
        static void Run(params string[] args) {
            // The argument array is wrapped as the entry point's single parameter, so anything it
            // throws arrives wrapped in TargetInvocationException.
            Assembly.Load("Program").EntryPoint.Invoke(null, new object[] { args });
        }

        static long Published() {
            // The final true opens the counter read-only.
            return new PerformanceCounter("Evdetra.Soma", "MathCadCalls", true).RawValue;
        }

        [Fact]
        public void PublishesTheValueOfEachRun() {
            Run("MathCadCalls", "5");
            Assert.Equal(5, Published());
            Run("MathCadCalls", "7");
            Assert.Equal(7, Published());
        }

        [Fact]
        public void WrongArgumentsLeaveZeroAndBadValuesThrow() {
            var e = Assert.Throws<TargetInvocationException>(() => Run("MathCadCalls", "xyz"));
            Assert.IsType<FormatException>(e.InnerException);
            foreach (var args in new[] { new[] { "MathCadCalls" }, new[] { "mathcadcalls", "3" } }) {
                // Seeding 9 makes an asserted 0 prove the run reset the counter.
                new PerformanceCounter("Evdetra.Soma", "MathCadCalls", false).RawValue = 9;
                Run(args);
                Assert.Equal(0, Published());
            }
        }
    }
}
