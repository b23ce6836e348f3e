/*
 * Reserves a loopback port by binding a listener to port 0, then launches the executable with
 * arguments built from that port. It polls with TCP connects until one succeeds.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Enterprise.Tests
{
    /// <summary>Starts a stand-in server on a free 127.0.0.1 port (the arguments get the port) and
    /// waits until it accepts connections; Dispose stops it.</summary>
    public sealed class StandInProcess : IDisposable
    {
        readonly Process process;
        public int Port { get; }

        public StandInProcess(string fileName, Func<int, string> arguments)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            process = Process.Start(new ProcessStartInfo(fileName, arguments(Port))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Empty handlers with asynchronous reads keep both redirected pipes drained, so the
            // child cannot block on a full output buffer.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) { break; } }
                catch (SocketException) when (i < 150 && !process.HasExited) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            if (!process.HasExited) { process.Kill(); }
            // Waiting ensures the process has ended before Dispose returns.
            process.WaitForExit();
        }
    }
}
