/*
 * Checks the utility classes, mostly as round trips: INI files under the program folder, XML and
 * JSON serialisation, compression, Base64, hex text, regex helpers and path helpers. Each test
 * that writes files or changes the working directory cleans up in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TorvaNor.Tests
{
    public class UtilTests
    {
        [Fact]
        public void IniValuesReadBackBesideOthers()
        {
            // fnWrite takes paths relative to the program folder and written with backslashes; the
            // file ends up at this folder plus "/a.ini".
            string folder = Application.StartupPath + "/TestIni";
            try
            {
                // The TestIni folder is removed in finally, so this first write must succeed
                // without it.
                Assert.True(CIniFile.fnWrite("TestIni\\a.ini", "S", "k", "v"));
                CIniFile.fnWrite("TestIni\\a.ini", "S", "k2", "v2");
                CIniFile.fnWrite("TestIni\\a.ini", "T", "k", "t");
                // This overwrites k in section S in place, so it keeps its position before k2.
                CIniFile.fnWrite("TestIni\\a.ini", "S", "k", "w");
                Assert.Equal("w", CIniFile.fnRead("TestIni\\a.ini", "S", "k", "d"));
                Assert.Equal("v2", CIniFile.fnRead("TestIni\\a.ini", "S", "k2", "d"));
                Assert.Equal("t", CIniFile.fnRead("TestIni\\a.ini", "T", "k", "d"));
                Assert.Equal("d", CIniFile.fnRead("TestIni\\a.ini", "S", "x", "d"));
                // A missing file gives the default, as a missing key does.
                Assert.Equal("d", CIniFile.fnRead("TestIni\\b.ini", "S", "k", "d"));
                // Sections appear in the order they were first written, lines end with LF, and
                // there is no space around '='.
                Assert.Equal("[S]\nk=w\nk2=v2\n[T]\nk=t\n", File.ReadAllText(folder + "/a.ini"));
                CIniFile.fnWrite("TestIni\\a.ini", "S", "long", new string('x', 2000));
                // A 2000-character value reads back cut to 1023 characters.
                Assert.Equal(1023, CIniFile.fnRead("TestIni\\a.ini", "S", "long", "").Length);
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void XmlObjectsRoundTrip()
        {
            ST_LOG log = new ST_LOG("P", "Debug", "f", "m", "c");
            // GetTempFileName creates an empty file, which fnStoreObject overwrites.
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(CXmlSeries.fnStoreObject(path, log));
                Assert.Equal("c", ((ST_LOG)CXmlSeries.fnLoadObject(path, typeof(ST_LOG))).Comment);
            }
            finally
            {
                File.Delete(path);
            }
            // Loading a deleted file returns null instead of throwing.
            Assert.Null(CXmlSeries.fnLoadObject(path, typeof(ST_LOG)));
            string xml = CXmlSeries.fnObjectToXml(log);
            Assert.Equal("Debug", ((ST_LOG)CXmlSeries.fnXmlToObject(xml, typeof(ST_LOG))).Level);
            // An unclosed element gives null.
            Assert.Null(CXmlSeries.fnXmlToObject("<ST_LOG>", typeof(ST_LOG)));
            // The element is named after the type and has one child per property, such as Method.
            Assert.Equal("ST_LOG", CXmlSeries.fnObjectToXmlElement(log).Name);
            Assert.Equal("m", CXmlSeries.fnObjectToXmlElement(log)["Method"].InnerText);
        }

        [Fact]
        public void ConversionsRoundTrip()
        {
            Assert.Equal("text 123", CConvent.fnDecompress(CConvent.fnCompress("text 123")));
            Assert.Equal(new byte[] { 1, 2, 255 }, CConvent.fnFromBase64(CConvent.fnToBase64(new byte[] { 1, 2, 255 })));
            string json = CConvent.fnObjectToJson(new CCfgBase("N", "V"));
            Assert.Equal("V", CConvent.fnJsonToObject<CCfgBase>(json).Value);
            // Malformed JSON gives default(int), which is 0.
            Assert.Equal(0, CConvent.fnJsonToObject<int>("{bad"));
            // Input may use spaces and lowercase; output is uppercase with no separators.
            Assert.Equal(new byte[] { 0xFF, 0x06, 0x0A }, CConvent.fnStringToByte("FF 06 0a"));
            Assert.Equal("FF060A", CConvent.fnByteToString(new byte[] { 0xFF, 0x06, 0x0A }));
        }

        [Fact]
        public void RegexHelpersGiveMatchesGroupsAndReplacements()
        {
            Assert.Equal(new List<string> { "12", "5" }, CRegex.fnGrep("a12b5", @"\d+"));
            // The first entry is the whole match and the second is group 1. The greedy .+ takes
            // "cfg" up to the last slash.
            Assert.Equal(new List<string> { "cfg\\", "cfg" }, CRegex.fnSearch("cfg\\a.ini", @"(.+)[/|\\]"));
            // No match gives a list holding one empty string, not an empty list.
            Assert.Equal(new List<string> { "" }, CRegex.fnSearch("abc", @"\d"));
            Assert.Equal("a#b#", CRegex.fnReplace("a1b2", @"\d", "#"));
            // The invalid pattern "(" gives empty results rather than an exception.
            Assert.Empty(CRegex.fnGrep("a(", "("));
            Assert.Empty(CRegex.fnSearch("a(", "("));
            Assert.Equal("", CRegex.fnReplace("a(", "(", "x"));
        }

        [Fact]
        public void PathsResolveUnderTheProgramAndFoldersAreMade()
        {
            // A relative path is joined to StartupPath; a path with a drive letter comes back
            // unchanged.
            Assert.Equal(Application.StartupPath + Path.DirectorySeparatorChar + "cfg\\a.xml", CBase.fnGetLocalPath("cfg\\a.xml"));
            Assert.Equal("D:\\a.xml", CBase.fnGetLocalPath("D:\\a.xml"));
            // The StartupPath prefix and its separator are removed; a path outside it comes back
            // unchanged.
            Assert.Equal("img/a.png", CBase.fnSpliteAbsPath(Application.StartupPath + "/img/a.png"));
            Assert.Equal("/elsewhere/a.png", CBase.fnSpliteAbsPath("/elsewhere/a.png"));

            string current = Environment.CurrentDirectory;
            // A GUID-named folder under the temp path keeps runs apart.
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                // fnCreateFolder resolves relative paths against the working directory and creates
                // both levels of "a\\b".
                Environment.CurrentDirectory = root;
                Assert.True(CBase.fnCreateFolder("a\\b"));
                Assert.Equal(new[] { Path.Combine(root, "a") }, Directory.GetDirectories(root));
                Assert.True(Directory.Exists(Path.Combine(root, "a", "b")));
            }
            finally
            {
                // Restored first, so root is no longer the working directory when it is deleted.
                Environment.CurrentDirectory = current;
                Directory.Delete(root, true);
            }
        }
    }
}
