/*
 * Drives the static GUIDebug facade through a fake form and factory. CreateForm asks the factory
 * for a form only when both factory and server are given. AddMessage renders an expression or
 * object into text and a category and forwards both to the form. FakeDate and FakePassport read
 * through to the form only while it is shown. GUIDebug keeps its form in static state, so Dispose
 * closes it after every test and no form carries into the next test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ManagementService;
using VALREVEX.Service.Data;
using Xunit;

namespace VALREVEX.Tests
{
    public class GUIDebugTests : IDisposable
    {
        /// <summary>
        /// The debug form a caller's factory makes; it records what it is sent.
        /// </summary>
        private sealed class Form : GUIDebug.IGUIDebugForm
        {
            /// <summary>
            /// Each AddDebugMessage call is kept as a (details, category) pair; the trace and the
            /// time are dropped.
            /// </summary>
            public readonly List<Tuple<string, string>> Messages = new List<Tuple<string, string>>();
            public bool Closed;
            public bool CloseWhenRead;
            private bool m_shown;

            /// <summary>
            /// With CloseWhenRead, the debug form is closed while this is read, as another thread may
            /// do between a check and a read.
            /// </summary>
            public bool IsShown
            {
                // Closing here clears GUIDebug.Form between its shown check and its value read.
                // The test uses this to show that the fake value is still returned.
                get { if (CloseWhenRead) GUIDebug.CloseForm(); return m_shown; }
                set { m_shown = value; }
            }
            public bool IsDisposed { get; set; }
            public DateTime FakeDate { get; set; }
            public GUIDebug.FakePassportInfo FakePassport { get; set; }

            public void CloseForm() { Closed = true; }
            public void ShowForm() { IsShown = true; }

            public void AddDebugMessage(string _details, string _category, StackTrace _trace, DateTime _time)
            {
                Messages.Add(Tuple.Create(_details, _category));
            }
        }

        private sealed class Factory : GUIDebug.IGUIDebugFormFactory
        {
            /// <summary>
            /// Made is the last form handed out, or null if the factory was never asked.
            /// </summary>
            public Form Made;
            public IServer System;

            public GUIDebug.IGUIDebugForm CreateForm(IServer system, Func<IMonitor> monitor_creator)
            {
                System = system;
                return Made = new Form();
            }
        }

        private readonly Factory m_factory = new Factory();
        private readonly Server m_server = new Server();

        public void Dispose()
        {
            GUIDebug.CloseForm();
        }

        /// <summary>
        /// Returns a two-element array; the expected text shows only the call and 1, the array's
        /// first element.
        /// </summary>
        private static object[] Numbers(int x)
        {
            return new object[] { x, 7 };
        }

        [Fact]
        public void DebugWindowJob()
        {
            GUIDebug.CreateForm(m_factory, m_server, null);
            GUIDebug.ShowForm();
            int x = 5;
            string none = null;

            // An array lambda gives one line per element: a variable as "name = value", a constant
            // as its value alone, and null as <null>. With no category given, the calling class
            // name is used.
            GUIDebug.AddMessage(() => new object[] { x, "7", none });
            // A binary expression is written in method form, here "Add(x, 1) = 6".
            GUIDebug.AddMessage(() => x + 1, "Math");
            GUIDebug.AddMessage((object)"plain text");
            GUIDebug.AddMessage("Discovery");
            // With no argument the text is empty and the category is still the caller's class.
            GUIDebug.AddMessage();

            var form = m_factory.Made;
            Assert.Same(m_server, m_factory.System);
            Assert.Same(form, GUIDebug.Form);
            Assert.True(GUIDebug.IsFormShown);
            Assert.Equal(new[]
            {
                Tuple.Create("x = 5" + Environment.NewLine + "7" + Environment.NewLine + "none = <null>", "GUIDebugTests"),
                Tuple.Create("Add(x, 1) = 6", "Math"),
                Tuple.Create("plain text", "GUIDebugTests"),
                Tuple.Create("", "Discovery"),
                Tuple.Create("", "GUIDebugTests")
            }, form.Messages);

            // Fake values set on the form are seen through GUIDebug while the form is shown.
            form.FakeDate = new DateTime(2030, 1, 1);
            form.FakePassport = new GUIDebug.FakePassportInfo(12);
            Assert.Equal(new DateTime(2030, 1, 1), GUIDebug.FakeDate);
            Assert.Equal(12, GUIDebug.FakePassport.NumTrafficLicences);

            GUIDebug.CloseForm();
            Assert.True(form.Closed);
            Assert.Null(GUIDebug.Form);
        }

        [Fact]
        public void NothingHappensWithoutAForm()
        {
            // A null factory or a null server makes CreateForm do nothing. Every later call is
            // then a no-op, the passport is null and FakeDate is the current time.
            GUIDebug.CreateForm(null, m_server, null);
            GUIDebug.CreateForm(m_factory, null, null);
            GUIDebug.AddMessage("Discovery");
            GUIDebug.ShowForm();
            GUIDebug.CloseForm();

            Assert.Null(m_factory.Made);
            Assert.False(GUIDebug.IsFormLoaded);
            Assert.Null(GUIDebug.FakePassport);
            var before = DateTime.Now;
            Assert.InRange(GUIDebug.FakeDate, before, DateTime.Now);
        }

        [Fact]
        public void FakeValuesApplyOnlyWhileTheFormIsShown()
        {
            GUIDebug.CreateForm(m_factory, m_server, null);
            var form = m_factory.Made;
            form.FakeDate = new DateTime(2030, 1, 1);
            form.FakePassport = new GUIDebug.FakePassportInfo(null);

            Assert.True(GUIDebug.IsFormLoaded);
            // The form is loaded but not shown, so its fakes are ignored until ShowForm.
            Assert.False(GUIDebug.IsFormShown);
            Assert.Null(GUIDebug.FakePassport);
            Assert.NotEqual(form.FakeDate, GUIDebug.FakeDate);

            GUIDebug.ShowForm();
            Assert.Null(GUIDebug.FakePassport.NumTrafficLicences);
            Assert.Equal(form.FakeDate, GUIDebug.FakeDate);
        }

        [Fact]
        public void AFormClosedWhileItIsReadStillAnswers()
        {
            var passport = new GUIDebug.FakePassportInfo(3);
            foreach (var read in new Func<object>[] { () => GUIDebug.FakeDate, () => GUIDebug.FakePassport })
            {
                GUIDebug.CreateForm(m_factory, m_server, null);
                var form = m_factory.Made;
                form.FakeDate = new DateTime(2030, 1, 1);
                form.FakePassport = passport;
                // Each read closes the form during the call, yet still returns the form's value.
                form.IsShown = form.CloseWhenRead = true;

                Assert.Contains(read(), new object[] { form.FakeDate, passport });
                Assert.True(form.Closed);
                Assert.Null(GUIDebug.Form);
            }
        }

        [Fact]
        public void ALoadedFormIsKeptAndADisposedOneReplaced()
        {
            GUIDebug.CreateForm(m_factory, m_server, null);
            var first = m_factory.Made;
            GUIDebug.CreateForm(m_factory, m_server, null);
            Assert.Same(first, GUIDebug.Form);

            // A second CreateForm keeps a live form. Once that form is disposed a new one is made,
            // and the old one is not closed.
            first.IsDisposed = true;
            GUIDebug.CreateForm(m_factory, m_server, null);
            Assert.NotSame(first, GUIDebug.Form);
            Assert.False(first.Closed);
        }

        [Fact]
        public void CategoriesComeFromTheTraceOrTheArgument()
        {
            GUIDebug.CreateForm(m_factory, m_server, null);
            // An exception that was never thrown has no frames, so this trace yields the category
            // "(unknown)". A trace taken in this method names this class.
            var trace = new StackTrace(new InvalidOperationException(), false);

            GUIDebug.AddMessage(() => Numbers(1), new StackTrace(0, false));
            GUIDebug.AddMessage(() => Math.Max(1, 2), "Max");
            // A null category falls back to the calling class. The conditional is rendered with
            // its comparison and array length written as GreaterThan and ArrayLength calls.
            GUIDebug.AddMessage(() => new object[] { Numbers(2).Length > 1 ? "many" : "one" }, (string)null);
            GUIDebug.AddMessage(new StackTrace(0, false));
            GUIDebug.AddMessage((object)null, trace);

            Assert.Equal(new[]
            {
                Tuple.Create("Numbers(1) = 1", "GUIDebugTests"),
                Tuple.Create("Max(1, 2) = 2", "Max"),
                Tuple.Create("(GreaterThan(ArrayLength(Numbers(2)), 1) ? many : one) = many", "GUIDebugTests"),
                Tuple.Create("", "GUIDebugTests"),
                Tuple.Create("", "(unknown)")
            }, m_factory.Made.Messages);
        }
    }
}
