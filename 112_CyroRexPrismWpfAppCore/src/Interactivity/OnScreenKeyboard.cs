/*
 * A process-wide singleton that launches the on-screen keyboard program from the common program
 * files folder, opened maximized through the shell. Show does nothing while IsEnabled is false or
 * after a launch has succeeded. A lock stops concurrent calls from starting it twice.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CyroRex.PrismWpfApp.Core.Interactivity;

public sealed class OnScreenKeyboard
{
    private bool isShown;
    private readonly ProcessStartInfo processStartInfo;

    private readonly object processLock = new();


    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern nint FindWindow(string sClassName, string sAppName);
    [DllImport("user32.dll", SetLastError = true)]
    private static extern nint SendMessage(nint hWnd, uint uMsg, nint wParam, nint lParam);

    #region Construction

    public static readonly OnScreenKeyboard Instance = new();

    private OnScreenKeyboard()
    {
        var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
            @"Microsoft Shared\ink\TabTip.exe");
        processStartInfo = new ProcessStartInfo(path)
        {
            UseShellExecute = true,
            WindowStyle = ProcessWindowStyle.Maximized
        };
        IsEnabled = true;
    }

    #endregion

    public bool IsEnabled { get; set; }

    public void Show()
    {
        lock (processLock)
        {
            if (!IsEnabled || isShown)
            {
                return;
            }

            try
            {
                Process.Start(processStartInfo);
                // Set only after Process.Start returns, so a failed start leaves it false and a
                // later Show tries again; nothing in this class clears it.
                isShown = true;
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
