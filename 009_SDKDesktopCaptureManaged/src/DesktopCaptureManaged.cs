/*
 * Drives the desktop-capture library in a fixed order: Load gets the library handle into
 * LibraryHandle, CreateDesktopCapture needs that handle to make a capture handle,
 * ConfigureDesktopCapture sets the capture up, UpdateCapture refreshes it, and FreeCapture
 * releases it. Each native result passes through ThrowIfError before anything is stored, so a
 * failed step leaves no new handle behind. The library handle itself is freed once, by Dispose or
 * by the finalizer.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using SDK.Shared;

namespace SDK.DesktopCaptureManaged
{
    /// <summary>
    /// Wrapper to manage all access to the native desktop-capture library, deskcapt.dll: every
    /// error code it returns is raised as a DeskCaptComponentException.
    /// </summary>
    public class DesktopCaptureManaged : IDisposable
    {
        private const string DllLocation = "deskcapt.dll";
        /// <summary>
        /// Set only after DeskCaptFree succeeds or when no library was loaded, so a failed free
        /// throws and a later Dispose tries again.
        /// </summary>
        private bool disposed;

        public DesktopCaptureManaged()
        {
            ComponentName = GetType().FullName;
        }

        ~DesktopCaptureManaged()
        {
            Dispose(false);
        }

        public SdkSafeHandle LibraryHandle { get; set; }

        public string ComponentName { get; }

        /// <summary>
        /// A null LibraryHandle makes the ?. chain yield null, and null == false is false, so both
        /// no handle and a zero handle read as not loaded.
        /// </summary>
        public bool IsLibraryLoaded => LibraryHandle?.DangerousGetHandle().Equals(IntPtr.Zero) == false;

        public virtual void Load()
        {
            try
            {
                // The handle is wrapped only after the load succeeded; on failure LibraryHandle
                // keeps its previous value.
                ThrowIfError(DeskCaptLoad(out var libraryHandle));
                LibraryHandle = new SdkSafeHandle();
                LibraryHandle.SetSafeHandle(libraryHandle);
            }
            catch (DllNotFoundException)
            {
                // A missing deskcapt.dll surfaces at this first call into it; it is traced and
                // rethrown unchanged, while other exceptions pass through untraced.
                Trace.WriteLine("DesktopCapture Load - deskcapt.dll not found.");
                throw;
            }
        }

        public virtual DesktopCaptureSafeHandle CreateDesktopCapture()
        {
            // LibraryHandle must have been set by Load first; the native capture handle is wrapped
            // only after the create succeeded.
            ThrowIfError(DeskCaptCreateCapture(LibraryHandle.ThrowIfNull(nameof(LibraryHandle)).DangerousGetHandle(), out var handle));
            var captureHandle = new DesktopCaptureSafeHandle();
            captureHandle.SetSafeHandle(handle);
            return captureHandle;
        }

        /// <summary>
        /// Sets the area of the desktop to capture into a bitmap of bitmapSize, laid out as the
        /// BITMAPINFO block that bitmapInfo points to. buffer comes back as the buffer that
        /// UpdateCapture fills, bitmapInfo as the library's copy of the block.
        /// </summary>
        public virtual void ConfigureDesktopCapture(DesktopCaptureSafeHandle handle, Rectangle area, Size bitmapSize, int bytesPerPixel, ref IntPtr buffer, ref IntPtr bitmapInfo)
        {
            handle.ThrowIfNull(nameof(handle));
            ThrowIfError(DeskCaptConfigureCapture(handle.DangerousGetHandle(), area.X, area.Y, area.Width, area.Height, bitmapSize.Width, bitmapSize.Height, bytesPerPixel, ref buffer, ref bitmapInfo));
        }

        public virtual void UpdateCapture(DesktopCaptureSafeHandle handle)
        {
            handle.ThrowIfNull(nameof(handle));
            ThrowIfError(DeskCaptUpdateCapture(handle.DangerousGetHandle()));
        }

        public virtual void FreeCapture(DesktopCaptureSafeHandle handle)
        {
            handle.ThrowIfNull(nameof(handle));
            ThrowIfError(DeskCaptFreeCapture(handle.DangerousGetHandle()));
            // Marking the wrapper invalid after a successful free stops the handle from being used
            // or released again; if the free fails, ThrowIfError throws first and the handle stays
            // valid.
            handle.SetHandleAsInvalid();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (IsLibraryLoaded)
            {
                ThrowIfError(DeskCaptFree(LibraryHandle.DangerousGetHandle()));
            }
            disposed = true;
        }

        private void ThrowIfError(DeskCaptErrorCode code)
        {
            if (code != DeskCaptErrorCode.NO_ERROR)
            {
                // The exception carries the code as its integer value and the enum member's name
                // as its message.
                throw new DeskCaptComponentException((int)code, ComponentName, code.ToString());
            }
        }

        [DllImport(DllLocation, EntryPoint = "DeskCaptLoad")]
        private static extern DeskCaptErrorCode DeskCaptLoad(out IntPtr libraryHandle);

        [DllImport(DllLocation, EntryPoint = "DeskCaptFree")]
        private static extern DeskCaptErrorCode DeskCaptFree(IntPtr libraryHandle);

        [DllImport(DllLocation, EntryPoint = "DeskCaptCreateCapture")]
        private static extern DeskCaptErrorCode DeskCaptCreateCapture(IntPtr libraryHandle, out IntPtr captureHandle);

        [DllImport(DllLocation, EntryPoint = "DeskCaptConfigureCapture")]
        private static extern DeskCaptErrorCode DeskCaptConfigureCapture(IntPtr captureHandle, int x, int y, int width, int height, int bitmapWidth, int bitmapHeight, int bytesPerPixel, ref IntPtr buffer, ref IntPtr bitmapInfo);

        [DllImport(DllLocation, EntryPoint = "DeskCaptUpdateCapture")]
        private static extern DeskCaptErrorCode DeskCaptUpdateCapture(IntPtr captureHandle);

        [DllImport(DllLocation, EntryPoint = "DeskCaptFreeCapture")]
        private static extern DeskCaptErrorCode DeskCaptFreeCapture(IntPtr captureHandle);
    }
}
