// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: Visual Studio's automation objects are
// Castle DynamicProxy proxies of the EnvDTE/TextManager/CommandBars interfaces that forward each called member
// by name to a plain class of this program; a member that no plain class has throws NotSupportedException.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Castle.DynamicProxy;

namespace VisualStudioStandIn
{
    /// <summary>Lets a proxy give back the plain object behind it.</summary>
    public interface IStandIn { object Target { get; } }

    /// <summary>A plain object shown to add-ins as a proxy of the given interfaces.</summary>
    abstract class Stand
    {
        static readonly ProxyGenerator generator = new ProxyGenerator();
        readonly Type[] kinds;
        object proxy;

        protected Stand(params Type[] kinds) { this.kinds = kinds; }

        public object Proxy => proxy ?? (proxy = generator.CreateInterfaceProxyWithoutTarget(kinds[0],
            kinds.Skip(1).Concat(new[] { typeof(IStandIn) }).ToArray(), new Forwarder(this)));

        public static object Out(object value) => value is Stand s ? s.Proxy : value;
        public static object In(object value) => value is IStandIn p ? p.Target : value == Type.Missing ? null : value;

        /// <summary>Automation calls run on the UI thread, as COM marshals them to Visual Studio's.</summary>
        public static Control UiThread;

        class Forwarder : IInterceptor
        {
            readonly Stand target;
            public Forwarder(Stand target) { this.target = target; }

            public void Intercept(IInvocation invocation)
            {
                if (UiThread != null && UiThread.InvokeRequired)
                    UiThread.Invoke((MethodInvoker)(() => Run(invocation)));
                else
                    Run(invocation);
            }

            void Run(IInvocation invocation)
            {
                MethodInfo called = invocation.Method;
                if (called.DeclaringType == typeof(IStandIn)) { invocation.ReturnValue = target; return; }
                var parameters = called.GetParameters();
                MethodInfo method = target.GetType().GetMethods()
                    .FirstOrDefault(m => m.Name == called.Name && m.GetParameters().Length == parameters.Length);
                if (method == null)
                    throw new NotSupportedException(called.DeclaringType.FullName + "." + called.Name +
                                                    " is not implemented by this stand-in for Visual Studio");
                object[] args = invocation.Arguments.Select(In).ToArray();
                object result;
                try { result = method.Invoke(target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                for (int i = 0; i < parameters.Length; i++)
                    if (parameters[i].ParameterType.IsByRef) invocation.SetArgumentValue(i, Out(args[i]));
                invocation.ReturnValue = Out(result);
            }
        }
    }

    /// <summary>An automation collection: Count, Item (1-based index or name) and enumeration of proxies.</summary>
    class Items<T> : Stand where T : Stand
    {
        readonly Func<System.Collections.Generic.IEnumerable<T>> all;
        readonly Func<T, string> name;
        public object Parent { get; set; }

        public Items(Type kind, Func<System.Collections.Generic.IEnumerable<T>> all, Func<T, string> name) : base(kind)
        { this.all = all; this.name = name; }

        public int Count => all().Count();
        public System.Collections.IEnumerator GetEnumerator() => all().Select(Out).ToList().GetEnumerator();

        public T Item(object index)
        {
            var found = index is int i ? all().ElementAtOrDefault(i - 1) : all().FirstOrDefault(x => name(x) == (string)index);
            if (found == null) throw new ArgumentException("No item " + index);
            return found;
        }
    }
}
