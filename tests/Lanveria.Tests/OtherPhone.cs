using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>A second phone: the device as its own process with its own HOME, on the same server.</summary>
    public sealed class OtherPhone : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();
        private int _mark;
        private int _sent;

        public OtherPhone(string server)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Lanveria.Device.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["HOME"] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"))).FullName;
            start.Environment["LANVERIA_SERVER"] = server;
            _process = Process.Start(start);
            _process.OutputDataReceived += (sender, e) =>
            {
                lock (_output)
                {
                    _output.AppendLine(e.Data);
                }
            };
            _process.BeginOutputReadLine();
        }

        /// <summary>Sends a command; its screen shows in what <see cref="Until"/> reads next.</summary>
        public void Run(string command)
        {
            lock (_output)
            {
                _mark = _output.Length;
                _sent = _mark;
            }
            _process.StandardInput.WriteLine(command);
        }

        /// <summary>Waits (up to a minute) for the output since the last command to show the text.</summary>
        public string Until(string text)
        {
            var since = "";
            for (var i = 0; i < 240; i++)
            {
                lock (_output)
                {
                    since = _output.ToString(_mark, _output.Length - _mark);
                    if (since.Contains(text))
                    {
                        return since;
                    }
                    if (_output.Length != _sent)
                    {
                        // the last command has answered: ask for the screen again
                        _sent = _output.Length;
                        _process.StandardInput.WriteLine("wait 0.5");
                    }
                }
                System.Threading.Thread.Sleep(250);
            }
            Assert.Contains(text, since);
            return since;
        }

        public void Dispose()
        {
            _process.StandardInput.WriteLine("quit");
            if (!_process.WaitForExit(20000))
            {
                _process.Kill(true);
            }
        }
    }
}
