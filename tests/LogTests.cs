/*
 * Checks the CLog record helpers, the ShareData pool behind them and the daily CLogFile writer.
 * Records written through CLog come back in order from CLog.fnRead, which also empties the pool.
 * CLogFile writes into a folder named after today's date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TorvaNor.Tests
{
    public class LogTests
    {
        [Fact]
        public void RecordsComeBackWithLevelCallerAndComment()
        {
            // Drains records left by earlier code so that only this test's records come back.
            CLog.fnRead();
            CLog.fnLog("plain");
            CLog.fnLogFormat("{0}+{1}", 1, 2);
            CLog.fnError("bad");
            Assert.Contains("boom", CLog.fnException(new InvalidOperationException("boom")));
            CLog.fnWrite(new ST_LOG("P", "Debug", "file", "method", "own"));

            List<ST_LOG> logs = CLog.fnRead();
            Assert.Equal(new[] { "Message", "Message", "Error", "Exception", "Debug" }, logs.Select(l => l.Level));
            Assert.Equal(new[] { "plain", "1+2", "bad" }, logs.Take(3).Select(l => l.Comment));
            Assert.EndsWith("boom", logs[3].Comment);
            // File and Method name the calling class and method even though the caller never
            // passes them.
            Assert.Equal(typeof(LogTests).FullName, logs[0].File);
            Assert.Equal("RecordsComeBackWithLevelCallerAndComment", logs[2].Method);
            Assert.Equal("own", logs[4].Comment);
            Assert.Empty(CLog.fnRead());
        }

        [Fact]
        public void SharedPoolIsEmptiedOnlyWhenAsked()
        {
            ShareData share = new ShareData();
            Assert.True(share.fnOpen());
            // Passing true empties the pool; passing false reads and leaves the records in place.
            share.fnRead<ST_LOG>(typeof(ST_LOG), true);
            share.fnWrite(new ST_LOG("P", "Debug", "f", "m", "kept"));
            Assert.Equal("kept", share.fnRead<ST_LOG>(typeof(ST_LOG), false).Single().Comment);
            Assert.Single(share.fnRead<ST_LOG>(typeof(ST_LOG), false));
            Assert.Single(share.fnRead<ST_LOG>(typeof(ST_LOG), true));
            Assert.Empty(share.fnRead<ST_LOG>(typeof(ST_LOG), true));
        }

        [Fact]
        public void DailyFileTakesLinesAndWritesAgainAfterClose()
        {
            string current = Environment.CurrentDirectory;
            // The path given to fnSetPath is relative, so the current directory decides where
            // TestLog is made.
            Environment.CurrentDirectory = Application.StartupPath;
            string folder = Application.StartupPath + "/TestLog";
            try
            {
                CLogFile log = new CLogFile();
                log.fnSetPath("TestLog", "run.log");
                log.fnWrite("one;");
                log.fnClose();
                // Text written after fnClose is dropped. fnSetPath opens the file again and
                // appends, which gives "one;two;".
                log.fnWrite("lost;");
                log.fnSetPath("TestLog", "run.log");
                log.fnWrite("two;");
                string day = folder + "/" + DateTime.Now.ToString("yyyy-MM-dd");
                File.WriteAllText(day + "/other.log", "");
                // Switching to a file that already exists in today's folder writes into that file.
                log.fnSetPath("TestLog", "other.log");
                log.fnWrite("three;");
                log.fnClose();
                Assert.Equal("one;two;", File.ReadAllText(day + "/run.log"));
                Assert.Equal("three;", File.ReadAllText(day + "/other.log"));
            }
            finally
            {
                Environment.CurrentDirectory = current;
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
