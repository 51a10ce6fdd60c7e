using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs a test body in a new load of the game, the player and the stand-ins: a new start of the app,
/// with no static state left from another test or an earlier start.
/// </summary>
public static class Fresh
{
    public static void Run(Action body) => Invoke(body.Method, new object[0]);

    public static void Run(Action<string> body, string argument) => Invoke(body.Method, new object[] { argument });

    private static void Invoke(MethodInfo method, object[] arguments)
    {
        var context = new Context();
        try
        {
            Type type = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).GetType(method.DeclaringType.FullName, true);
            type.GetMethod(method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, arguments);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    private class Context : AssemblyLoadContext
    {
        private static readonly string[] own = { "Game", "Stubs", "Player", "Tests" };

        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name) => Array.IndexOf(own, name.Name) >= 0
            ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
            : null;
    }
}
