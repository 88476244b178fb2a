using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace SysaVo.Tests
{
    static class TestSetup
    {
        // The app keeps its storage under XDG_DATA_HOME; each run gets a folder of its own.
        [ModuleInitializer]
        internal static void Init()
        {
            var folder = Path.Combine(Path.GetTempPath(), "sysavo-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(folder, "sdcard"));
        }
    }
}
