using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// Starts the back end's stand-in (stubs/ApiServer) on 127.0.0.1:5080, the address the app's
    /// settings name, with its seed data fresh for the test run.
    /// </summary>
    public sealed class BackEnd : IDisposable
    {
        readonly Process process;

        public BackEnd()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "SysaVo.sln")))
                dir = dir.Parent;
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            var server = Path.Combine(dir.FullName, "stubs", "ApiServer", "bin", configuration, "net10.0", "ApiServer.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" --urls http://127.0.0.1:5080")
            {
                WorkingDirectory = Path.GetDirectoryName(server),
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            using var http = new HttpClient();
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    http.GetAsync("http://127.0.0.1:5080/").Wait();
                    return;
                }
                catch
                {
                    Thread.Sleep(200);
                }
            }
            throw new InvalidOperationException("The back end's stand-in did not start");
        }

        public void Dispose()
        {
            process.Kill(true);
            process.WaitForExit();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<BackEnd>
    {
    }
}
