namespace Microsoft.RDX.Services.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Xunit;

    // MONO_EVENTLOG_TYPE is process-wide, so the tests that set it stay in this one class and
    // run one after another.
    public class EventLogTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Runs f with Mono's local event log kept under folder.
        private static T InEventLog<T>(string folder, Func<T> f)
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                return f();
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            }
        }

        [Fact]
        public void RecordWritesOneEntryForEachError()
        {
            string folder = NewFolder();
            RdxException fromException = new RdxException("open failed", new FileNotFoundException("no such file", "a.txt"));
            RdxException fromCode = new RdxException("copy failed", (UInt32)RdxError.CopyError);

            Assert.Equal(0, InEventLog(folder, () => fromException.Record(EventLogEntryType.Error, false)));
            Assert.Equal(0, InEventLog(folder, () => fromCode.Record(EventLogEntryType.Warning, false)));

            EventLogEntry[] entries = InEventLog(folder, () =>
            {
                EventLogEntryCollection all = new EventLog("Application").Entries;
                EventLogEntry[] copy = new EventLogEntry[all.Count];
                all.CopyTo(copy, 0);
                return copy;
            });
            Assert.Equal(2, entries.Length);
            Assert.Equal("RDX", entries[0].Source);
            Assert.Equal(EventLogEntryType.Error, entries[0].EntryType);
            Assert.Equal("  HResult = 0x80070002    " + fromException.ToString(), entries[0].Message);
            Assert.Equal("RDX", entries[1].Source);
            Assert.Equal(EventLogEntryType.Warning, entries[1].EntryType);
            Assert.Equal("Win32 Error Code = 1002  copy failed", entries[1].Message);
        }

        [Fact]
        public void RecordReturnsMinusOneWhenTheLogCannotBeWritten()
        {
            string plainFile = Path.Combine(NewFolder(), "file");
            File.WriteAllText(plainFile, "");
            RdxException rdx = new RdxException("copy failed", (UInt32)RdxError.CopyError);

            Assert.Equal(-1, InEventLog(Path.Combine(plainFile, "log"), () => rdx.Record(EventLogEntryType.Error, false)));
        }

        // Run as a program, this assembly records an error wrapping an exception and aborts.
        static void Main()
        {
            new RdxException("open failed", new FileNotFoundException("no such file", "a.txt")).Record(EventLogEntryType.Error, true);
        }

        [Fact]
        public void RecordWithAbortExitsWithTheHResultOfTheWrappedException()
        {
            // CodeBase, as the test runner may load a shadow copy with no RdxServices.dll beside it
            string program = new Uri(typeof(EventLogTests).Assembly.CodeBase).LocalPath;
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + program + "\"");
            start.UseShellExecute = false;
            Process aborted = Process.Start(start);
            aborted.WaitForExit();

            // 0x80070002, cut to its low byte by the platform
            Assert.Equal(0x02, aborted.ExitCode);
        }
    }
}
