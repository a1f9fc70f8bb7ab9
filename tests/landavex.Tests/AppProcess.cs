using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace landavex.Tests
{
    /// <summary>
    /// A program of this repository (the host or the server stand-in) run as a user runs it: the
    /// commands go to its standard input and what it prints is read back.
    /// </summary>
    public sealed class AppProcess : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();
        private int _read;

        /// <summary>Runs a program; the app keeps its saved file in dataFolder, a new one if none is given.</summary>
        public AppProcess(string program, string arguments, string baseApi = null, string dataFolder = null)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program + ".dll") + " " + arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            info.Environment["XDG_DATA_HOME"] = dataFolder ?? NewDataFolder();
            if (baseApi != null)
            {
                info.Environment["LANDAVEX_BASE_API"] = baseApi;
            }
            _process = Process.Start(info);
            _process.OutputDataReceived += (sender, e) =>
            {
                lock (_output)
                {
                    _output.AppendLine(e.Data);
                }
            };
            _process.BeginOutputReadLine();
        }

        public string Output
        {
            get
            {
                lock (_output)
                {
                    return _output.ToString();
                }
            }
        }

        public void Send(string command)
        {
            _process.StandardInput.WriteLine(command);
        }

        /// <summary>Waits for each text in turn, after what was expected before; returns what was printed from the first.</summary>
        public string Expect(params string[] texts)
        {
            var start = -1;
            foreach (var text in texts)
            {
                var deadline = DateTime.UtcNow.AddSeconds(30);
                int found;
                while ((found = Output.IndexOf(text, _read, StringComparison.Ordinal)) < 0)
                {
                    Assert.True(DateTime.UtcNow < deadline, "not printed: " + text + "\n" + Output.Substring(_read));
                    Thread.Sleep(50);
                }
                start = start < 0 ? found : start;
                _read = found + text.Length;
            }
            return Output.Substring(start, _read - start);
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill(true);
            }
            _process.WaitForExit();
        }

        /// <summary>Starts the server stand-in on a free loopback port; baseApi is the app's address of it.</summary>
        public static AppProcess Server(out string baseApi)
        {
            var port = FreePort();
            var server = new AppProcess("server", port.ToString());
            server.Expect("listening");
            baseApi = "http://127.0.0.1:" + port + "/api/work";
            return server;
        }

        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "landavex-" + Guid.NewGuid().ToString("N"));
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
