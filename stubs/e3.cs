// Stand-in for the E3 COM server (ProgId "CT.Application", interop namespace e3), written from the
// calls in src/Form1.cs only. E3 is a CAD system and is not rebuilt: this models one running E3
// with at most one open project, shared by all its objects, as the real server is.
using System;
using System.Runtime.InteropServices;

namespace e3
{
    public interface e3Application
    {
        object CreateJobObject();
        void Quit();
    }

    public interface e3Job
    {
        int GetId();
        string GetName();
        void New(string name);
        void Close();
    }

    /// <summary>
    /// Makes its subclasses COM objects to the runtime, so that Marshal.ReleaseComObject accepts them.
    /// </summary>
    [ComImport, Guid("70cd35c6-cdbd-4ea0-b71f-a8bf5fd6470c")]
    public class e3ComObject
    {
    }

    public class e3ApplicationClass : e3ComObject, e3Application
    {
        // The one running E3: the id and name of its open project, 0 and "" when none is open.
        internal static int projectId;
        internal static string projectName = "";
        internal static int lastId;

        static e3ApplicationClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(NewUnknown);
        }

        internal static IntPtr NewUnknown(IntPtr aggregator)
        {
            return Marshal.GetIUnknownForObject(new object());
        }

        internal static void Open(int id, string name)
        {
            projectId = id;
            projectName = name;
        }

        public object CreateJobObject()
        {
            return new e3JobClass();
        }

        public void Quit()
        {
            Open(0, "");
        }
    }

    public class e3JobClass : e3ComObject, e3Job
    {
        static e3JobClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(e3ApplicationClass.NewUnknown);
        }

        public int GetId()
        {
            return e3ApplicationClass.projectId;
        }

        public string GetName()
        {
            return e3ApplicationClass.projectName;
        }

        public void New(string name)
        {
            e3ApplicationClass.Open(++e3ApplicationClass.lastId, name);
        }

        public void Close()
        {
            e3ApplicationClass.Open(0, "");
        }
    }
}
