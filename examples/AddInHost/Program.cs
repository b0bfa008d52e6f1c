// Add-in host example: does the host client's part for one add-in, and no more. It loads
// Briradex.DynamicRetail.dll, creates the add-in whose export name is given, prints its events,
// shows its control on a form and calls its methods and properties from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;

namespace AddInHost
{
    internal static class Program
    {
        private static object addIn;

        [STAThread]
        private static int Main(string[] args)
        {
            // Exit codes: 2 for wrong usage, 1 when the add-in cannot be found or created, 0 once
            // the form has closed.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: AddInHost <add-in export name>");
                return 2;
            }

            Type type;
            try
            {
                type = FindAddIn(Assembly.Load("Briradex.DynamicRetail"), args[0]);
                if (type == null)
                {
                    Console.WriteLine("No add-in exported as " + args[0] + " can be loaded here (add-ins with WPF types do not load under Mono).");
                    return 1;
                }
                addIn = Activator.CreateInstance(type);
            }
            catch (TypeLoadException ex)
            {
                Console.WriteLine(args[0] + " cannot be loaded here: " + ex.Message);
                return 1;
            }

            // Only events marked ApplicationVisible get a printer; ControlAddInEvent is hooked on
            // the next line whatever its attributes.
            foreach (EventInfo info in type.GetEvents().Where(IsVisible))
                info.AddEventHandler(addIn, CreatePrinter(info));
            ((WinFormsControlAddInBase)addIn).ControlAddInEvent += (sender, e) => Print("ControlAddInEvent", e);

            Form form = new Form { Text = args[0] };
            Control control = ((WinFormsControlAddInBase)addIn).Control;
            form.Controls.Add(control);
            form.ClientSize = control.Size;

            // The host's message loop also runs the WPF dispatcher, so that DispatcherTimers tick.
            System.Windows.Forms.Timer pump = new System.Windows.Forms.Timer { Interval = 20 };
            pump.Tick += (sender, e) =>
            {
                DispatcherFrame frame = new DispatcherFrame();
                // The stop request is queued at SystemIdle, the lowest priority, so PushFrame runs
                // all work already pending and then returns within the same tick.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            };
            pump.Start();

            // Standard input is read off the UI thread. Invoke waits for each command, so commands
            // run one at a time and in order. End of input closes the form, which ends
            // Application.Run.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string command = line;
                    form.Invoke(new Action(() => Execute(command)));
                }
                form.BeginInvoke(new Action(form.Close));
            });
            reader.IsBackground = true;
            // Started only once the form is shown, so the form's handle exists before the first
            // Invoke.
            form.Shown += (sender, e) => reader.Start();

            Application.Run(form);
            return 0;
        }

        private static Type FindAddIn(Assembly library, string exportName)
        {
            Type[] types;
            try
            {
                types = library.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Keeps the types that did load, so one type that cannot load does not hide the
                // other add-ins.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.FirstOrDefault(t => t.GetCustomAttributes(typeof(ControlAddInExportAttribute), false)
                .Cast<ControlAddInExportAttribute>().Any(a => a.Name == exportName));
        }

        private static bool IsVisible(MemberInfo member)
        {
            return member.IsDefined(typeof(ApplicationVisibleAttribute), false);
        }

        /// <summary>A handler of the event's own delegate type that prints the event's arguments.</summary>
        private static Delegate CreatePrinter(EventInfo info)
        {
            // Parameters mirror the delegate's Invoke, so the compiled lambda has exactly the
            // event's type. The sender is left out of the printed arguments and the rest are boxed
            // to object.
            ParameterExpression[] parameters = info.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression call = Expression.Call(typeof(Program).GetMethod("Print", BindingFlags.NonPublic | BindingFlags.Static),
                Expression.Constant(info.Name),
                Expression.NewArrayInit(typeof(object), parameters.Skip(1).Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(info.EventHandlerType, call, parameters).Compile();
        }

        private static void Print(string eventName, params object[] arguments)
        {
            Console.WriteLine("event " + eventName + "(" + string.Join(", ", arguments.Select(Describe)) + ")");
        }

        private static string Describe(object value)
        {
            // EventArgs are spelled out as space-separated Name=Value pairs of their public
            // properties; EventArgs.Empty gives an empty string.
            if (!(value is EventArgs))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            StringBuilder text = new StringBuilder();
            foreach (PropertyInfo property in value.GetType().GetProperties())
                text.Append((text.Length > 0 ? " " : "") + property.Name + "=" + Convert.ToString(property.GetValue(value), CultureInfo.InvariantCulture));
            return text.ToString();
        }

        /// <summary>
        /// Runs one line: a method name with its arguments, a property name to read it, or a
        /// property name with a value to set it. An argument in double quotes may hold spaces.
        /// </summary>
        private static void Execute(string line)
        {
            string[] words = Split(line);
            if (words.Length == 0)
                return;
            try
            {
                Type type = addIn.GetType();
                // A method needs the ApplicationVisible attribute and exactly as many parameters
                // as there are arguments. Overloads are told apart by count only, and a method
                // wins over a property of the same name.
                MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == words[0] && IsVisible(m) && m.GetParameters().Length == words.Length - 1);
                PropertyInfo property = type.GetProperty(words[0]);
                object result;
                if (method != null)
                {
                    result = method.Invoke(method.IsStatic ? null : addIn, method.GetParameters().Select((p, i) => Parse(words[i + 1], p.ParameterType)).ToArray());
                    // Invoke returns null for a void method, so such a method reports ok instead.
                    if (method.ReturnType == typeof(void))
                        result = "ok";
                }
                else if (property != null && words.Length == 1)
                    result = property.GetValue(addIn);
                else if (property != null && words.Length == 2)
                {
                    property.SetValue(addIn, Parse(words[1], property.PropertyType));
                    result = "ok";
                }
                else
                {
                    Console.WriteLine("unknown: " + words[0]);
                    return;
                }
                Console.WriteLine("=> " + Convert.ToString(result, CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                // Invoke wraps the add-in's exception in a TargetInvocationException; the inner
                // one carries the add-in's message.
                Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
            }
        }

        private static object Parse(string text, Type type)
        {
            // Enums parse by member name; all other types use the invariant culture, so decimals
            // take a point.
            return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string[] Split(string line)
        {
            // Quotes are dropped from a quoted argument: Text "a b" 3 gives Text, a b and 3. A
            // quote with no closing partner stays part of its word.
            return System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)")
                .Cast<System.Text.RegularExpressions.Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
        }
    }
}
