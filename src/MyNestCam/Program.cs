/*
 * Starts the main form only when a named system mutex can be taken, so a second copy exits without
 * showing anything. Only the instance that took the mutex releases it, in the finally block on
 * exit.
 */
using System;
using System.Threading;
using System.Windows.Forms;


namespace MyNestCam
{
    static class Program
    {
        public static Int32 iAppRunCount;
        public static Boolean Is64bit;
        public static Boolean myrun;
        public static Mutex myInstanceMutex;


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            myInstanceMutex = new Mutex(false, "MyNestCam");
            myrun = false;

            try
            {
                // A zero timeout makes the check immediate instead of waiting for the other
                // instance to exit.
                myrun = myInstanceMutex.WaitOne(0, false);

                if (myrun)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    // Is64bit records whether the process runs as 64-bit, judged by an 8-byte
                    // pointer size.
                    if (IntPtr.Size == 8)
                        { Is64bit = true; }
                          
                     else
                        { Is64bit = false; }

                    Application.Run(new FormMyNestCam());
                }

            }
            finally
            {
                if (myrun) { myInstanceMutex.ReleaseMutex(); }
            }
        }
    }
}
