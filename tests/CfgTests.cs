/*
 * Checks the CCfgBase configuration tree and the CMgrProject file helpers. The first two tests
 * build a small tree with fnSample and exercise lookup, copying, comparison, insertion and path
 * setting on it. The last two save trees to the project folder or to an absolute path and read
 * them back. Ui.fnRemoveProject empties the project folder before and after the project test, so
 * its listing starts empty and nothing is left behind.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TorvaNor.Tests
{
    public class CfgTests
    {
        /// <summary>
        /// Project=P1 holding A=1 and B=2, with C=3 under B: four nodes counting the root.
        /// fnSetValue returns the child it sets, so the editor and menu calls land on A and C.
        /// </summary>
        static CCfgBase fnSample()
        {
            CCfgBase root = new CCfgBase("Project", "P1");
            root.fnSetValue("A", "1").fnSetValueEditor(ELEditType.Text);
            CCfgBase b = root.fnAddNode(new CCfgBase("B", "2"));
            b.fnSetValue("C", "3").fnSetRClickMenu(RC_Menu.New, RC_Menu.Delete);
            return root;
        }

        [Fact]
        public void TreeIsBuiltQueriedCopiedAndCompared()
        {
            CCfgBase root = fnSample();
            Assert.Equal("1", root.fnGetValue("A"));
            Assert.Equal("none", root.fnGetValue("X", "none"));
            // Searches by value, not by name: "2" is B's value.
            Assert.Equal("B", root.fnGetNodeByValue("2").Name);
            CCfgBase c = root.fnGetNodeByPath(new List<string> { "B", "C" });
            Assert.Equal("3", c.Value);
            Assert.Same(root.fnGetNodeByName("B"), c.mpParent);
            // RClickMenu holds the chosen item texts joined by a comma.
            Assert.Equal("新建(&N),删除(&D)", c.fnGetAttribute("RClickMenu"));
            Assert.Equal("Text", root.fnGetNodeByName("A").fnGetAttribute("ValueEditType"));
            Assert.Equal(4, root.fnGetAllNodeCounts());

            CCfgBase copy = new CCfgBase(root);
            Assert.True(copy.fnEqual(root));
            Assert.True(copy == root);
            // The copy is deep: changing C in the copy leaves the original C at 3, and both
            // fnEqual and != then see the difference.
            copy.fnGetNodeByPath(new List<string> { "B", "C" }).Value = "changed";
            Assert.Equal("3", c.Value);
            Assert.False(copy.fnEqual(root));
            Assert.True(copy != root);

            CCfgBase target = new CCfgBase();
            target.fnCopy(root);
            Assert.True(target.fnEqual(root));
            root.fnRemoveNode(root.fnGetNodeByName("A"));
            Assert.Null(root.fnGetNodeByName("A"));
        }

        [Fact]
        public void NodesAreInsertedReplacedAndSetByPathAsWritten()
        {
            CCfgBase root = fnSample();
            CCfgBase b = root.fnGetNodeByName("B");
            // The second argument names the sibling to insert before. When it is not a child, as
            // with "missing" below, the node goes to the end.
            root.fnAddNode(new CCfgBase("N", ""), b);
            Assert.Equal(new[] { "A", "N", "B" }, root.SubNodes.ConvertAll(n => n.Name));
            root.fnAddNode(new CCfgBase("Z", ""), new CCfgBase("missing", ""));
            Assert.Equal("Z", root.SubNodes[3].Name);

            // fnSetNode drops the existing A and appends the new one, so A moves from first to
            // last.
            root.fnSetNode("A", new CCfgBase("A", "new"));
            Assert.Equal(new[] { "N", "B", "Z", "A" }, root.SubNodes.ConvertAll(n => n.Name));
            Assert.Equal("new", root.fnGetValue("A"));

            CCfgBase c = root.fnGetNodeByPath(new List<string> { "B", "C" });
            // On an existing path the current node is kept and takes the new value. On a missing
            // path the gaps are created with empty values and the given node is placed at the end.
            Assert.Same(c, root.fnSetNodeByPath(new List<string> { "B", "C" }, new CCfgBase("C", "4")));
            Assert.Equal("4", c.Value);
            CCfgBase deep = root.fnSetNodeByPath(new List<string> { "X", "Y" }, new CCfgBase("Y", "5"));
            Assert.Equal("", root.fnGetValue("X", "none"));
            Assert.Same(deep, root.fnGetNodeByPath(new List<string> { "X", "Y" }));
            Assert.Null(root.fnGetNodeByPath(new List<string> { "B", "Q" }));

            CCfgBase debug = new CCfgBase(root);
            debug.mbDebug = true;
            // mbDebug alone makes fnEqual differ while == still reports the two as equal.
            Assert.False(debug.fnEqual(root));
            Assert.True(debug == root);
        }

        [Fact]
        public void ProjectsAreSavedListedAndLoadedBack()
        {
            Ui.fnRemoveProject();
            try
            {
                Assert.Empty(CMgrProject.fnGetCfgNames());

                CCfgBase root = fnSample();
                Assert.NotNull(CMgrProject.fnToFile(root, "One.prisatro"));
                Assert.True(root.fnEqual(CMgrProject.fnFromFile("One.prisatro")));
                // Saving stamps a Time attribute on the saved root.
                Assert.NotEqual("", root.fnGetAttribute("Time"));

                CMgrProject.fnSetDefaultName("One.prisatro");
                Assert.Equal("One.prisatro", CMgrProject.fnGetDefaultName());
                // A truncated file is left out of fnGetCfgNames and loads as null.
                File.WriteAllText(Ui.mProject + "/Broken.prisatro", "<Node");
                Assert.Equal(new List<string> { "One.prisatro" }, CMgrProject.fnGetCfgNames());
                Assert.Null(CMgrProject.fnFromFile("Broken.prisatro"));
                Assert.Null(CMgrProject.fnToFile(root, ""));
            }
            finally
            {
                Ui.fnRemoveProject();
            }
            // With the folder removed, the default name reads back empty.
            Assert.Equal("", CMgrProject.fnGetDefaultName());
        }

        [Fact]
        public void ProjectsAreSavedToAbsolutePaths()
        {
            string path = Path.GetTempFileName();
            try
            {
                CCfgBase root = fnSample();
                Assert.NotNull(CMgrProject.fnToAbsFile(root, path));
                Assert.True(root.fnEqual(CMgrProject.fnFromAbsFile(path)));
                Assert.Null(CMgrProject.fnFromAbsFile(path + ".missing"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
