/*
 * Holds a native library handle from kernel32 LoadLibrary. The constructor loads the library,
 * GetAPI finds an exported function by name and wraps it in a delegate of the given type, and the
 * finalizer frees the library when the object is collected. Delegates from GetAPI should therefore
 * not outlive this object.
 */
using System;
using System.Runtime.InteropServices;

namespace UnityUtility
{
    public class CDllModule
    {
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        private static extern IntPtr GetProcAddress(IntPtr lib, string Function);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(IntPtr lib);

        private IntPtr m_pLib;

        public CDllModule(string dll_path)
        {
            m_pLib = LoadLibrary(dll_path);
        }

        ~CDllModule()
        {
            FreeLibrary(m_pLib);
        }

        public Delegate GetAPI(string ApiName,Type t)
        {
            IntPtr proc = GetProcAddress(m_pLib, ApiName);
            // t must be a delegate type matching the native function's signature.
            return Marshal.GetDelegateForFunctionPointer(proc, t);
        }

    }
}
