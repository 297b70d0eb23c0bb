// Stand-in for Windows Installer, which is not here: runs one step of the GarreVia custom action the
// way the installer does. Usage: InstallHost.exe install|uninstall|commit [/UILevel=5] [/force=1] [/LogFile=path]
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using GarreVia;

public static class Program
{
    public static int Main(string[] args)
    {
        string step = args.Length > 0 ? args[0] : "";
        string method = step == "install" ? "OnBeforeInstall"
            : step == "uninstall" ? "OnBeforeUninstall"
            : step == "commit" ? "OnCommitted" : null;
        if (method == null)
        {
            Console.Error.WriteLine("usage: InstallHost.exe install|uninstall|commit [/UILevel=N] [/force=1] [/LogFile=path]");
            return 2;
        }

        // Mono's InstallContext writes the custom action's log lines to the console only, and its own
        // parsing keeps a leading '/' in names and turns "1" into "true", so the parameters are set
        // as Windows Installer hands them: name without '/', value as given.
        var context = new InstallContext(null, new[] { "LogToConsole=true" });
        for (int i = 1; i < args.Length; i++)
        {
            string[] nameAndValue = args[i].TrimStart('/', '-').Split(new[] { '=' }, 2);
            context.Parameters[nameAndValue[0]] = nameAndValue.Length > 1 ? nameAndValue[1] : "";
        }

        var customActions = new CustomActions { Context = context };
        int exitCode = 0;
        try
        {
            typeof(CustomActions).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(customActions, new object[] { new Hashtable() });
            Console.WriteLine($"{step}: passed");
        }
        catch (TargetInvocationException ex) when (ex.InnerException is InstallException)
        {
            Console.WriteLine($"{step}: stopped: {ex.InnerException.Message.Trim()}");
            exitCode = 1;
        }
        return exitCode;
    }
}
