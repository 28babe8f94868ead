/*
 * Keeps only one copy of the application running by checking two named system mutexes at startup,
 * then installs a system-wide low-level keyboard hook that swallows certain key events. On exit
 * the hook is removed and the mutexes are released. Unhandled exceptions on the dispatcher thread
 * are shown in a WinException dialog and marked handled, so the application keeps running. The
 * hook delegate is held in a field for as long as native code may call it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;

using System.Threading;
using CydeDex.Common;
using CydeDex.ModelWin;
using System.Windows.Markup;

namespace CydeDex
{
    public partial class App : System.Windows.Application
    {
        #region My_Add_Code
        /// <summary>
        /// 禁用按键
        /// </summary>
        private struct KBDLLHOOKSTRUCT
        {
            /// <summary>
            /// Fields are declared in the native record's order because the struct is passed by
            /// reference from native code; only vkCode and flags are read.
            /// </summary>
            public int vkCode;
            int scanCode;
            public int flags;
            int time;
            int dwExtraInfo;
        }

        /// <summary>
        /// Hook type id that asks SetWindowsHookEx for a low-level keyboard hook.
        /// </summary>
        const int WH_KEYBOARD_LL = 13;
        /// <summary>
        /// Callback signature; a nonzero return value from the callback stops the key event.
        /// </summary>
        delegate int LowLevelKeyboardProcDelegate(int nCode, int wParam, ref KBDLLHOOKSTRUCT lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProcDelegate lpfn, IntPtr hMod, int dwThreadId);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool UnhookWindowsHookEx(IntPtr hHook);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int CallNextHookEx(int hHook, int nCode, int wParam,
                        ref KBDLLHOOKSTRUCT lParam);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern IntPtr GetModuleHandle(IntPtr path);

        /// <summary>
        /// Handle set in Application_Startup and released in OnExit.
        /// </summary>
        IntPtr hHook;
        /// <summary>
        /// Keeps the delegate reachable while the native hook points at it; if it were a local, the
        /// delegate could be garbage collected while the hook is still installed.
        /// </summary>
        LowLevelKeyboardProcDelegate hookProc;

        protected override void OnExit(ExitEventArgs e)
        {
            // Removes the hook before base exit processing runs.
            UnhookWindowsHookEx(hHook);
            base.OnExit(e);
        }

        static int LowLevelKeyboardProc(int nCode, int wParam, ref KBDLLHOOKSTRUCT lParam)
        {

            // A negative nCode means the event must be passed on without being examined.
            if (nCode >= 0)
            {
                switch (wParam)
                {
                    case (int)0x0100://WM_KEYDOWN
                    case (int)0x0101://WM_KEYUP
                    case (int)0x0104://WM_SYSKEYDOWN
                    case (int)0x0105://WM_SYSKEYUP
                        // Because && binds tighter than ||, this blocks code 116 with any flags,
                        // code 27 when flags is 32 or 0, and code 115 only when flags is 32; for
                        // example, code 115 with flags 0 falls through to CallNextHookEx.
                        if (lParam.vkCode == 116 || (lParam.vkCode == 27) && lParam.flags == 32
                            || (lParam.vkCode == 115) && lParam.flags == 32 || (lParam.vkCode == 27) && lParam.flags == 0)
                        {
                            // Returning 1 keeps the event from reaching later hooks and windows.
                            return 1;
                        }
                        break;
                }
            }
            // Every event that is not blocked is passed on to the next hook.
            return CallNextHookEx(0, nCode, wParam, ref lParam);
        }

        public App()
        {
            // Both handlers are attached in the constructor, so they also cover exceptions thrown
            // during startup.
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // 异常捕获
        }

        void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            //异常捕获
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                {
                    try
                    {
                        WinException winException = new WinException(string.Format("抱歉，我们的程序出错了，错误信息：{0}。您可以通过“反馈”提交该问题。", e.Exception.Message));
                        winException.ShowDialog();
                    }
                    catch
                    {
                    }
                }
            ));
            // Marking the exception handled stops WPF from ending the process after the dialog
            // closes.
            e.Handled = true;
        }
        #endregion

        //Mutex
        private Mutex myMutex = null;
        private Mutex updateMutex = null;

        //退出事件
        private void Application_Exit_1(object sender, ExitEventArgs e)
        {
            // Any exception while releasing the mutexes is ignored, so exit continues.
            try
            {
                if (myMutex != null)
                {
                    myMutex.Dispose();
                    myMutex.Close();
                    myMutex = null;
                }

                if (updateMutex != null)
                {
                    updateMutex.Dispose();
                    updateMutex.Close();
                    updateMutex = null;
                }
            }
            catch { }
        }

        //自启动事件
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Clearing these gestures removes the shortcuts bound to BrowseBack, so they no longer
            // navigate back.
            NavigationCommands.BrowseBack.InputGestures.Clear();


            #region 确保程序唯一运行
            try
            {
                // The single-instance checks run only when the argument count is not 3; with
                // exactly three arguments, both checks are skipped.
                if (e.Args.Length != 3)
                {
                    //程序更新确保程序唯一性
                    bool firstCreate = false;
                    try
                    {
                        // This mutex is only a probe. If another process already holds it, this
                        // instance shuts down; if this process created it, it is released straight
                        // away.
                        updateMutex = new Mutex(true, "a;asdasdadasffffffffffffffffffffffffffffffffffffffasdefwer34645756856845734634534543", out firstCreate);
                    }
                    catch { }
                    // If the constructor threw, firstCreate is still false, so the application
                    // shuts down in that case as well.
                    if (!firstCreate)
                    {
                        Current.Shutdown();
                        // Returning here also skips installing the keyboard hook.
                        return;
                    }
                    else
                    {
                        if (updateMutex != null)
                        {
                            updateMutex.Dispose();
                            updateMutex.Close();
                            updateMutex = null;
                        }
                    }

                    //确保程序唯一性
                    bool ret = false;                           
                    try
                    {
                        // Unlike the probe above, this mutex is kept for the whole run and
                        // released in Application_Exit_1.
                        myMutex = new Mutex(true, "a;lsfjluofiqyori2o3ifasfjhfoisuo4o3i5yi34u536363jofdufoisfoarerreewrwr", out ret);
                    }
                    catch { }
                    if (!ret)
                    {
                        Current.Shutdown();
                        return;
                    }
                }
            }
            catch { }
            #endregion

            //安装键盘钩子
            hookProc = LowLevelKeyboardProc;
            // A thread id of 0 makes the hook apply to every thread; the handle of the file that
            // created the current process is passed as hMod.
            hHook = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, GetModuleHandle(IntPtr.Zero), 0);
        }
    }
}
