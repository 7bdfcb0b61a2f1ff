using System;
using System.Collections.Generic;
using System.Diagnostics;
// System.Diagnostics.StackTrace
using System.Linq;
using System.Linq.Expressions;
// Expression<Func<object[]>>
// ExpressionType
using System.Reflection;
// MethodInfo
using System.Text;
using System.Threading;
// System.Threading.Monitor
using VALREVEX.Service.Data;

namespace VALREVEX
{
    /// <summary>
    /// Manages VistaNET debug window
    /// </summary>
    public sealed class GUIDebug
    {
        /// <summary>
        /// Allows creating a sample instance of the debug form
        /// </summary>
        public interface IGUIDebugFormFactory
        {
            /// <summary>
            /// Creates a new debug form instance
            /// </summary>
            IGUIDebugForm CreateForm(IServer system, Func<IMonitor> monitor_creator);

        };

        public interface IGUIDebugForm
        {
            /// <summary>
            /// Closes the form before destroying it
            /// </summary>
            void CloseForm();

            /// <summary>
            /// Shows the form on screen
            /// </summary>
            void ShowForm();

            /// <summary>
            /// Logs the message to the debug form
            /// </summary>
            /// <param name="_details">message data</param>
            /// <param name="_category">message category</param>
            /// <param name="_trace">the stack trace for debugging info</param>
            /// <param name="_time">time when the message is reported</param>
            void AddDebugMessage(string _details, string _category, StackTrace _trace, DateTime _time);

            /// <summary>
            /// Is the form shown?
            /// </summary>
            bool IsShown { get; }

            /// <summary>
            /// Was the form disposed?
            /// </summary>
            bool IsDisposed { get; }

            /// <summary>
            /// Gets the Date/Time which should be used while running in test mode
            /// </summary>
            DateTime FakeDate { get; }

            /// <summary>
            /// Gets the passport information which should be used while running in test mode
            /// </summary>
            FakePassportInfo FakePassport { get; }
        };

        /// <summary>
        /// Passport information used while running in test mode
        /// </summary>
        public class FakePassportInfo
        {
            /// <summary>
            /// A null count means no licence number is set.
            /// </summary>
            public FakePassportInfo(int? NumTm)
            {
                NumTrafficLicences = NumTm;
            }

            /// <summary>
            /// Number of traffic licences, if set
            /// </summary>
            public int? NumTrafficLicences { get; private set; }
        }

        private static IGUIDebugForm _form = null;
        /// <summary>
        /// Guards every change of _form and every call on it after the unlocked null check.
        /// </summary>
        private static readonly object _lock = new object(); /// <see cref="_form"/> thread safety locker

        ///<summary>
        /// The debug form instance
        /// </summary>
        public static IGUIDebugForm Form
        {
            get { return _form; }
        }

        /// <summary>
        /// Returns true if the debug form is loaded for displaying
        /// </summary>
        public static bool IsFormLoaded
        {
            // A form that was disposed but not yet cleared counts as not loaded, so CreateForm may
            // replace it.
            get { var form = _form; return form != null && !form.IsDisposed; }
        }

        /// <summary>
        /// Returns true if the debug form is shown
        /// </summary>
        public static bool IsFormShown
        {
            get { var form = _form; return form != null && form.IsShown; }
        }

        /// <summary>
        /// Creates the debug form
        /// </summary>
        public static void CreateForm(IGUIDebugFormFactory factory, IServer system, Func<IMonitor> create_monitor)
        {
            // A null factory or system is ignored silently rather than thrown.
            if (factory == null || system == null)
                return;
            lock (_lock) // block thread while accessing the "_form" in a critical section
            {
                // Checked under the lock so two threads cannot both create a form.
                if (IsFormLoaded)
                    return;

                _form = factory.CreateForm(system, create_monitor);
            }
        }

        /// <summary>
        /// Destroys the debug form instance
        /// </summary>
        public static void CloseForm()
        {
            // This unlocked pre-check avoids taking the lock when no form exists. It is repeated
            // inside the lock because another thread may clear the form in between.
            if (_form == null)
                return;
            lock (_lock) // block thread while accessing the "_form" in a critical section
            {
                if (_form == null)
                    return;

                // The form is closed before the reference is dropped, so it is never left open
                // without being tracked.
                _form.CloseForm();
                _form = null;
            }
        }

        /// <summary>
        /// Shows the form
        /// </summary>
        public static void ShowForm()
        {
            if (_form == null)
                return;
            lock (_lock) // block thread while accessing the "_form" in a critical section
            {
                if (_form == null)
                    return;

                _form.ShowForm();
            }
        }

        /// <summary>
        /// Called internally to actually add a message to the debug form; also contains a critical section with lock/unlock of the shared "_form" instance
        /// </summary>
        /// <param name="_data">message contents</param>
        /// <param name="_category">message category</param>
        /// <param name="_trace">stack trace</param>
        private static void DoAddMessage(string _data, string _category, StackTrace _trace)
        {
            if (_form == null)
                return;
            lock (_lock) // block thread while accessing the "_form" in a critical section
            {
                if (_form == null)
                    return;

                // The timestamp is taken inside the lock, so messages reach the form in the order
                // their times show.
                _form.AddDebugMessage(_data, _category, _trace, DateTime.Now);
            }
        }

        /// <summary>
        /// Helper function for getting a message category from the stack trace
        /// </summary>
        /// <param name="_trace">stack trace</param>
        /// <returns>message category</returns>
        private static string GetCategory(StackTrace _trace)
        {
            if (_trace == null || _trace.FrameCount <= 0)
                return "(unknown)";
            // Frame 0 of a trace built with skip 1 is the method that called AddMessage, so its
            // declaring class becomes the category.
            return _trace.GetFrame(0).GetMethod().ReflectedType.Name; // get "owner class" name
        }

        /// <summary>
        /// Helper class which helps parsing debug arguments to show a final human-readable message content
        /// </summary>
        private static class DebugProcExpressionParser
        {
            /// <summary>
            /// Helper function for getting a text representation of an expression node
            /// </summary>
            /// <param name="expr">expression node</param>
            /// <returns>text representation of the node</returns>
            private static string GetName(Expression expr)
            {
                try
                {
                    // A null constant throws here and is caught below, giving "(error)".
                    if (expr is ConstantExpression)
                        return ((ConstantExpression)expr).Value.ToString();
                    if (expr is MemberExpression)
                    {
                        var mexpr = (MemberExpression)expr;
                        var mname = mexpr.Member.Name;
                        return mname;
                    }
                    if (expr is UnaryExpression)
                    {
                        var mexpr   = (UnaryExpression)expr;
                        // Conversions and unary plus are left out of the text, so the boxing
                        // Convert added by an object lambda does not show.
                        var convert = new ExpressionType[] 
                            { 
                                ExpressionType.Convert, 
                                ExpressionType.ConvertChecked, 
                                ExpressionType.TypeAs, 
                                ExpressionType.UnaryPlus 
                            }.Contains(mexpr.NodeType);
                        // User-defined operators show their method name (such as op_Addition);
                        // built-in ones show the node type.
                        var nname   = (mexpr.Method == null ? mexpr.NodeType.ToString() : mexpr.Method.Name);
                        var arg     = GetName(mexpr.Operand);
                        return convert ? arg : nname + '(' + arg + ')';
                    }
                    if (expr is BinaryExpression)
                    {
                        var mexpr   = (BinaryExpression)expr;
                        var nname   = (mexpr.Method == null ? mexpr.NodeType.ToString() : mexpr.Method.Name);
                        var arg1    = GetName(mexpr.Left );
                        var arg2    = GetName(mexpr.Right);
                        return nname + '(' + arg1 + ", " + arg2 + ')';
                    }
                    if (expr is MethodCallExpression)
                    {
                        var mexpr   = (MethodCallExpression)expr;
                        var obj     = (mexpr.Object != null ? GetName(mexpr.Object) + "." : "");
                        var nname   = mexpr.Method.Name;
                        var args    = string.Join(", ", mexpr.Arguments.Select(a => GetName(a)));
                        return obj + nname + '(' + args + ')';
                    }
                    if (expr is ConditionalExpression)
                    {
                        var mexpr   = (ConditionalExpression)expr;
                        var test    = GetName(mexpr.Test  );
                        var ifTrue  = GetName(mexpr.IfTrue);
                        var ifFalse = GetName(mexpr.IfFalse);
                        return '(' + test + " ? " + ifTrue + " : " + ifFalse + ')';
                    }
                    if (expr is NewArrayExpression)
                    {
                        var mexpr   = (NewArrayExpression)expr;
                        var args    = mexpr.Expressions;
                        return '(' + string.Join(", ", from subexpr in args select GetName(subexpr)) + ')';
                    }
                    // Unhandled node kinds such as lambdas or indexers still yield a readable tag
                    // instead of throwing.
                    return '(' + "unknown " + expr.Type.Name + " / " + expr.NodeType.ToString() + ')';
                } catch {
                    return '(' + "error" + ')';
                }
            }

            /// <summary>
            /// Helper function for getting text representations for an expression which consists of multiple expression nodes
            /// </summary>
            /// <param name="expr">multiple expression nodes</param>
            /// <returns>list of text representations for each node</returns>
            private static List<string> GetNames(Expression expr)
            {
                try
                {
                    // An array initializer gives one name per element, matching the positions of
                    // the values from the compiled delegate.
                    if (expr is NewArrayExpression)
                    {
                        var mexpr = (NewArrayExpression)expr;
                        var args = mexpr.Expressions;
                        return args.Select(subexpr => GetName(subexpr)).ToList();
                    }
                    return new List<string>() { GetName(expr) };
                }
                catch
                {
                    return new List<string>() { '(' + "error" + ')' };
                }
            }

            /// <summary>
            /// Returns a human-readable message from the debug method arguments
            /// </summary>
            /// <param name="_data">debugging parameters</param>
            /// <returns>ready-to-display text representation of the debugging parameters</returns>
            /// <remarks>This projection is used instead of having overloaded versions of the debug method in order to avoid unnecessary calculations if the debug window is not open</remarks>
            public static string GetDetails(object _data)
            {
                // A typed expression is matched first. Other objects fall through to ToString, as
                // does a lambda of a different delegate type.
                if (_data == null)
                    return "";
                var expr_array = _data as Expression<Func<object[]>>;
                var expr_item  = _data as Expression<Func<object>>;
                if (expr_array != null)
                {
                    var names  = GetNames(expr_array.Body);
                    // The expression is compiled and run only here, after the caller has checked
                    // that a form exists. So argument values cost nothing while debugging is off.
                    var values = (from v in expr_array.Compile().Invoke() select (v != null ? v.ToString() : "<null>")).ToList();
                    // When the text and the value are equal, as with a constant, only one is
                    // shown. For example, "x" with value 5 shows "x = 5", but "7" with "7" shows
                    // "7". Zip stops at the shorter list.
                    return string.Join(Environment.NewLine, names.Zip(values, (n, v) => n.CompareTo(v) == 0 ? n : n + " = " + v));
                }
                if (expr_item != null)
                {
                    var value = expr_item.Compile().Invoke();
                    return GetName(expr_item.Body) + " = " + (value != null ? value.ToString() : "<null>");
                }
                return _data.ToString();
            }
        };

        /// <summary>
        /// Adds a human-readable message built from the debug method arguments
        /// </summary>
        /// <param name="_data">debugging parameters</param>
        /// <param name="_category">message classification</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(Expression<Func<object[]>> _data, string _category = null, StackTrace _trace = null)
        {
            if (_form == null)
                return;
            // Skip 1 drops this AddMessage frame, so the trace and category start at the caller.
            // True captures file and line information when symbols are present.
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage(DebugProcExpressionParser.GetDetails(_data), _category ?? GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds a human-readable message built from the debug method arguments
        /// </summary>
        /// <param name="_data">debugging parameters</param>
        /// <param name="_category">message classification</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(Expression<Func<object>> _data, string _category = null, StackTrace _trace = null)
        {
            if (_form == null)
                return;
            // Each overload builds its own trace, so the skipped frame is always exactly this
            // method.
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage(DebugProcExpressionParser.GetDetails(_data), _category ?? GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds the given object converted to string
        /// </summary>
        /// <param name="_data">debugging parameters</param>
        /// <param name="_category">message classification</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(object _data, string _category=null, StackTrace _trace = null)
        {
            if (_form == null)
                return;
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage(DebugProcExpressionParser.GetDetails(_data), _category ?? GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds a human-readable message built from the debug method arguments
        /// </summary>
        /// <param name="_data">debugging parameters</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(Expression<Func<object[]>> _data, StackTrace _trace)
        {
            if (_form == null)
                return;
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage(DebugProcExpressionParser.GetDetails(_data), GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds a human-readable message built from the debug method arguments
        /// </summary>
        /// <param name="_data">debugging parameters</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(Expression<Func<object>> _data, StackTrace _trace)
        {
            if (_form == null)
                return;
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage(DebugProcExpressionParser.GetDetails(_data), GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds the given object converted to string
        /// </summary>
        /// <param name="_data">debugging parameters</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(object _data, StackTrace _trace)
        {
            if (_form == null)
                return;
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage(DebugProcExpressionParser.GetDetails(_data), GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds an empty message marking the calling location
        /// </summary>
        /// <param name="_category">message classification</param>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(string _category = null, StackTrace _trace = null)
        {
            if (_form == null)
                return;
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage("", _category ?? GetCategory(trace), trace);
        }

        /// <summary>
        /// Adds an empty message marking the calling location
        /// </summary>
        /// <param name="_trace">stack trace object</param>
        public static void AddMessage(StackTrace _trace)
        {
            if (_form == null)
                return;
            var trace = _trace ?? new StackTrace(1, true);
            DoAddMessage("", GetCategory(trace), trace);
        }

        /// <summary>
        /// Returns fake time which can be used while debugging the server
        /// </summary>
        /// <remarks>See also <see cref="DateTime.Now"/></remarks>
        public static DateTime FakeDate
        {
            get
            {
                // The fake values apply only while the form is visible. Otherwise this gives real
                // time, and FakePassport gives null. The field is read once, so a form closed by
                // another thread meanwhile cannot turn into null here.
                var form = _form;
                if (form == null || !form.IsShown)
                    return DateTime.Now;
                return form.FakeDate;
            }
        }

        /// <summary>
        /// Returns fake passport information which can be used while debugging the server
        /// </summary>
        public static FakePassportInfo FakePassport
        {
            get
            {
                var form = _form;
                if (form == null || !form.IsShown)
                    return null;
                return form.FakePassport;
            }
        }

    }
}
