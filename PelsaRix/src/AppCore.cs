using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// The one cancel flag of a running comparison.
/// </summary>
internal static class AppFlags
{
    private static volatile bool cancelRequested;

    public static bool CancelRequested
    {
        get { return cancelRequested; }
        set { cancelRequested = value; }
    }
}

/// <summary>
/// Lets a long computation pump the window messages of its thread (global: shadows System.AppContext).
/// </summary>
internal sealed class AppContext
{
    private static readonly AppContext instance = new AppContext();

    private AppContext()
    {
    }

    public static AppContext GetInstance()
    {
        return instance;
    }

    public void DoEvents()
    {
        Application.DoEvents();
    }
}

internal class CommandLineException : ApplicationException
{
    public CommandLineException(string message)
        : base(message)
    {
    }
}

internal class InvalidOptionException : ApplicationException
{
    public InvalidOptionException(string message)
        : base(message)
    {
    }
}

/// <summary>
/// What the online key check left for the activation code.
/// </summary>
internal static class SessionInfo
{
    public static string Value { get; set; }
}

/// <summary>
/// Shows the elevation shield on a FlatStyle.System button (BCM_SETSHIELD); nothing where there is no Win32.
/// </summary>
internal static class NativeButtons
{
    private const int BCM_SETSHIELD = 0x160C;

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    public static void DisableButtonRedraw(Button button)
    {
        try
        {
            SendMessage(button.Handle, BCM_SETSHIELD, IntPtr.Zero, new IntPtr(1));
        }
        catch (Exception)
        {
            // no user32 (Mono): the button stays as it is
        }
    }
}
