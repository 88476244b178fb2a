// Stand-in for the Java.Lang / Java.IO types of Mono.Android (the real library can't be had here).
using System;
using System.IO;

namespace Java.Lang
{
    /// <summary>Base of every Java-backed object; disposing releases nothing here.</summary>
    public class Object : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }

    public sealed class String : Object
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public string Path => AbsolutePath;

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);

        /// <summary>Creates the folder and its missing parents; false when it already existed.</summary>
        public bool Mkdirs()
        {
            if (Directory.Exists(AbsolutePath))
                return false;
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public override string ToString() => AbsolutePath;
    }
}
