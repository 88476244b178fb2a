using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// Starts the back end's stand-in (stubs/ApiServer) at the address the app's settings name,
    /// with its seed data fresh for the test run.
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
            var address = new Uri(Services.ApiMap.Host).GetLeftPart(UriPartial.Authority);
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" --urls {address}")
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
                    http.GetAsync(address).Wait();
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

    /// <summary>
    /// The app as the program starts it: MainActivity in the host stand-in, against the back end.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public BackEnd Server { get; } = new BackEnd();
        public AndroidHost.Host Host { get; } = new AndroidHost.Host();

        /// <summary>The file a picker answers with.</summary>
        public string PickedFile { get; }

        public AppFixture()
        {
            PickedFile = Path.Combine(Path.GetTempPath(), $"sysavo-foto-{Guid.NewGuid():N}.png");
            File.WriteAllBytes(PickedFile, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="));
            Host.FilePicker = title => PickedFile;
            Host.Start();
        }

        /// <summary>Runs a host command and returns what it printed and the screen after it.</summary>
        public string Do(string command) => Host.Do(command);

        /// <summary>Closes the app, forgets its session and opens it again on its first page.</summary>
        public string Fresh()
        {
            Xamarin.Essentials.SecureStorage.RemoveAll();
            Host.Restart();
            return Host.Screen();
        }

        /// <summary>Opens the app anew and logs in through the login pages; returns the menu.</summary>
        public string Login(string document, string password)
        {
            Fresh();
            Do("tap Acessar minha conta");
            Do($"type \"Digite aqui o CPF ou CNPJ\" {document}");
            Do("tap Entrar");
            Do($"type Senha {password}");
            return Do("tap Entrar");
        }

        public void Dispose()
        {
            Host.Dispose();
            Server.Dispose();
            File.Delete(PickedFile);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
