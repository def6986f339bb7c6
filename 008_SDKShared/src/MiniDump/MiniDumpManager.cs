using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace SDK.Shared.MiniDump
{
    /// <summary>
    /// Writes minidumps of a process through dbghelp's MiniDumpWriteDump.
    /// </summary>
    public static class MiniDumpManager
    {
        /// <summary>
        /// The values of dbghelp's MINIDUMP_TYPE.
        /// </summary>
        [Flags]
        public enum Option : uint
        {
            WithHandleData = 0x4,
            ScanMemory = 0x10,
            WithProcessThreadData = 0x100,
            WithThreadInfo = 0x1000,
        }

        public enum ExceptionInfo
        {
            ClientPointers = 1,
        }

        /// <summary>
        /// Writes a minidump of process <paramref name="processId"/> into the file. The target is
        /// another process, so no exception record is passed. Throws when the dump fails.
        /// </summary>
        public static void Write(SafeFileHandle file, Option options, ExceptionInfo exceptionInfo, int processId)
        {
            using (var process = Process.GetProcessById(processId))
            {
                if (!MiniDumpWriteDump(process.Handle, (uint)processId, file, (uint)options, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
        }

        [DllImport("dbghelp.dll", EntryPoint = "MiniDumpWriteDump", CallingConvention = CallingConvention.Winapi, SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);
    }
}
