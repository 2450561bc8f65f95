/*
 * Checks CMgrExtern plugin loading and the IFun helpers used by functions. One test compiles a
 * small plugin assembly into the program folder, finds it with fnLoadAll and passes a message
 * through the manager to it. The other drives a function through parameter lookup, pausing,
 * stopping and tick counting.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Xunit;

namespace TorvaNor.Tests
{
    /// <summary>
    /// A caller's function: reads its parameters by name and waits as the flags say.
    /// </summary>
    class Sum : IFun
    {
        public int mResult;
        public override bool fnExecute(List<CCfgBase> listParam)
        {
            // Only the first B is read: with A=2, B=3, B=99 the sum is 5. With only A present, B
            // falls back to "10" and the sum is 12.
            mResult = int.Parse(fnGetValueByName(listParam, "A")) + int.Parse(fnGetValueByName(listParam, "B", "10"));
            fnDelay(1);
            // Turns false once fnStop has set m_bStop.
            return !m_bStop;
        }
    }

    public class ExternTests
    {
        [Fact]
        public void PluginBesideTheProgramLoadsAndAnswersAsAChild()
        {
            string path = Application.StartupPath + "/TorvaNorTestPlugin.dll";
            // Written next to the program, where fnLoadAll looks. It references System and the
            // library assembly so the source can derive from IExtern.
            CompilerParameters options = new CompilerParameters(new[] { "System.dll", typeof(IExtern).Assembly.Location }, path);
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "namespace PRISATRO { public class StdApi : TorvaNor.IExtern { public StdApi() { Name = \"Test\"; }" +
                " public override object fnSendMessage(string m, object a = null, object b = null, object c = null) { return m == \"Ping\" ? \"Pong\" : null; } } }");
            Assert.Empty(built.Errors);
            try
            {
                CMgrExtern manager = new CMgrExtern();
                List<IExtern> plugins = manager.fnLoadAll();
                IExtern plugin = Assert.Single(plugins);
                Assert.Equal("Test", plugin.Name);
                // Date is the file's last write time, to the second.
                Assert.Equal(File.GetLastWriteTime(path).ToString("yyyy-MM-dd HH:mm:ss"), plugin.Date);
                manager.fnLoad(plugins);
                CBase root = new CBase();
                root.fnAddChild(manager);
                Assert.Equal("Pong", root.fnSendMessage("Ping"));
                // fnLoad puts each plugin under the manager, so a message sent from the root
                // reaches it.
                Assert.Same(manager, plugin.miParent);

                // The library's own assembly and a missing file both load as null.
                Assert.Null(IExtern.fnLoad(typeof(IExtern).Assembly.Location));
                Assert.Null(IExtern.fnLoad(path + ".missing"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FunctionsReadParametersByNameAndPauseAndStopByFlags()
        {
            Sum sum = new Sum();
            List<CCfgBase> param = new List<CCfgBase> { new CCfgBase("A", "2"), new CCfgBase("B", "3"), new CCfgBase("B", "99") };
            Assert.True(sum.fnExecute(param));
            Assert.Equal(5, sum.mResult);
            Assert.True(sum.fnExecute(param.GetRange(0, 1)));
            Assert.Equal(12, sum.mResult);

            sum.m_bPause = true;
            Thread waiting = new Thread(() => sum.fnDelay(1));
            waiting.Start();
            // While m_bPause is set, fnDelay keeps waiting past 300 ms; clearing the flag lets the
            // thread end.
            Assert.False(waiting.Join(300));
            sum.m_bPause = false;
            Assert.True(waiting.Join(1000));

            sum.fnStop();
            Assert.False(sum.fnExecute(param));

            long tick = sum.fnGetTick();
            // 50,000,000 pause units lower fnGetTick by about 5000, so the pause is taken off
            // after dividing it by 10000.
            sum.m_dwPauseTime = 10000 * 5000L;
            Assert.InRange(tick - sum.fnGetTick(), 4990, 5010);
        }
    }
}
