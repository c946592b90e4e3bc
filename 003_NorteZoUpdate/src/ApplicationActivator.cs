/*
 * Keeps one running instance per user. The first caller owns a named mutex and serves a pipe of
 * the same name on a background thread. Each later process sends its command-line arguments there
 * as JSON and exits. onInstanceInvoked runs on that listener thread, not the UI thread.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace NorteZoUpdate
{
    /// <summary>
    /// 单实例：第二次启动把参数交给正在运行的实例，然后退出。
    /// </summary>
    public static class ApplicationActivator
    {
        /// <summary>
        /// Adding the user name makes both the mutex and the pipe per user, so each user gets an
        /// instance of their own.
        /// </summary>
        private static readonly string name = "NorteZoUpdate_" + Environment.UserName;
        private static Mutex mutex;

        /// <summary>
        /// The first instance keeps a mutex and listens on a named pipe, handing each later
        /// instance's arguments to onInstanceInvoked; a later instance sends its arguments there
        /// and ends the process.
        /// </summary>
        public static void LaunchOrReturn(Action<string[]> onInstanceInvoked)
        {
            mutex = new Mutex(true, name, out bool createdNew);
            if (!createdNew)
            {
                try
                {
                    using (var client = new NamedPipeClientStream(".", name, PipeDirection.Out))
                    using (var writer = new StreamWriter(client))
                    {
                        client.Connect(5000);
                        writer.Write(JsonConvert.SerializeObject(Environment.GetCommandLineArgs()));
                    }
                }
                finally
                {
                    // The finally ends this process even when the five-second connect times out or
                    // the write fails.
                    Environment.Exit(0);
                }
            }

            new Thread(() => Listen(onInstanceInvoked)) { IsBackground = true }.Start();
        }

        private static void Listen(Action<string[]> onInstanceInvoked)
        {
            while (true)
            {
                // A fresh server is made after each client finishes, so later instances can
                // connect one after another.
                using (var server = new NamedPipeServerStream(name, PipeDirection.In))
                using (var reader = new StreamReader(server))
                {
                    server.WaitForConnection();
                    onInstanceInvoked(JsonConvert.DeserializeObject<string[]>(reader.ReadToEnd()));
                }
            }
        }
    }
}
