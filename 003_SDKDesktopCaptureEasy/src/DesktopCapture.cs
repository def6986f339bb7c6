/*
 * Keeps a caller's bitmap filled with the pixels of a chosen desktop area, using the managed
 * capture API. SetBitmap and SetDesktopAreaToCapture each store their value. Once both a bitmap
 * and a non-empty area are known, setup builds a bitmap info block, locks the bitmap's bits and
 * configures the capture handle with them. UpdateBitmap then refreshes the capture and copies it
 * into the locked bits. One lock object serialises these calls and Dispose, which unlocks the
 * bitmap and frees the handle.
 */
namespace SDK.DesktopCaptureEasy
{
    using System;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using SDK.DesktopCaptureManaged;
    using SDK.Shared;

    public class DesktopCapture : 
        IDisposable
    {
        internal DesktopCapture(
            DesktopCaptureManaged captureApi)
        {
            DesktopCaptureApi = captureApi;                        
            // Each instance owns its own capture handle from the shared API, and Dispose passes
            // that handle back to FreeCapture.
            SafeHandle = DesktopCaptureApi.CreateDesktopCapture();            
        }

        internal DesktopCaptureSafeHandle SafeHandle { get; set; }

        internal DesktopCaptureManaged DesktopCaptureApi { get; set; }

        readonly object captureLock = new object();

        public void SetDesktopAreaToCapture(
            Rectangle areaToCapture) 
        {
            ValueGuards.ThrowIfNull(areaToCapture, nameof(areaToCapture));                       
            
            // An empty area is ignored, so the earlier area and any setup made for it stay in
            // place.
            if (areaToCapture.IsEmpty)
            {
                return;
            }

            lock (captureLock)
            {
                desktopRectangleToCapture = areaToCapture;

                if (bitmap != null)
                {
                    // The bitmap is still locked by the setup for the earlier area.
                    FreePointers();
                    // Setup locks the bitmap again and reconfigures the handle for the new area.
                    DesktopCaptureSetup();
                }
            }
        }

        public void SetBitmap(
            Bitmap bmp)
        {
            ValueGuards.ThrowIfNull(bmp, nameof(bmp));

            lock(captureLock)
            {
                // The old bitmap must be unlocked before it is replaced, since FreePointers calls
                // UnlockBits on whichever bitmap is stored.
                FreePointers();                                
                
                bitmap = bmp;

                // Rectangle.Empty is the field's default value, so setup waits until an area has
                // been set.
                if (desktopRectangleToCapture != Rectangle.Empty)
                {
                    DesktopCaptureSetup();
                }
            }
        }

        public void UpdateBitmap()
        {            
            // This check runs outside the lock. Before setup, or after FreePointers has cleared
            // the buffer pointer, there is nothing to copy into, so the call does nothing.
            if (bitmapLockData == null || bufferPointer == IntPtr.Zero)
            {
                return;
            }

            lock(captureLock)
            {
                DesktopCaptureApi.UpdateCapture(SafeHandle);                
                int byteLength = bitmapLockData.Stride * bitmapLockData.Height;
                // Copies Stride times Height bytes from the buffer the API holds into the bitmap's
                // locked bits. For example, a 1920-pixel-wide 32bpp bitmap with 1080 rows gives
                // 7680 × 1080 = 8,294,400 bytes.
                CopyMemory(bitmapLockData.Scan0, bufferPointer, (uint)byteLength);
            }                        
        }

        public void SaveBitmap(
            MemoryStream memoryStream)
        {
            lock(captureLock)
            {
                // Runs under the lock so that a capture copy cannot run while the image is being
                // encoded as PNG.
                bitmap.Save(memoryStream, ImageFormat.Png);
            }                        
        }

        public void Dispose()
        {                
            lock(captureLock)
            {
                FreePointers();
                // FreePointers runs first, so the bitmap is unlocked before the capture handle is
                // released.
                ValueGuards.ThrowIfNull(DesktopCaptureApi, nameof(DesktopCaptureApi)).FreeCapture(SafeHandle);                
                GC.SuppressFinalize(this);                             
            }                        
        }                

        private void FreePointers()
        {
            // bufferPointer is non-zero only between setup and the next free, so UnlockBits runs
            // once for each LockBits.
            if (bufferPointer != IntPtr.Zero)
            {                
                bitmap.UnlockBits(bitmapLockData);
                bufferPointer = IntPtr.Zero;
            }                            
        }

        private void DesktopCaptureSetup()
        {                                 
            infoPointer = BitmapHelper.BitmapInfoPointerFromBitmap(bitmap);

            // Lock our bitmap for writing
            var bitmapBounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            // The bitmap is locked in its own pixel format, so its bytes match the header built
            // just above.
            bitmapLockData = bitmap.LockBits(
                bitmapBounds,
                ImageLockMode.ReadWrite,
                bitmap.PixelFormat);

            bufferPointer = bitmapLockData.Scan0;
            // The original pointer is kept because ConfigureDesktopCapture takes infoPointer by
            // ref and may replace it. The block allocated by BitmapHelper is freed through this
            // copy.
            var headerCopy = infoPointer;

            // pointer_by_ref
            ValueGuards.ThrowIfNull(DesktopCaptureApi, nameof(DesktopCaptureApi)).ConfigureDesktopCapture(
                    SafeHandle,
                    desktopRectangleToCapture,
                    bitmap.Size,
                    Image.GetPixelFormatSize(bitmap.PixelFormat) / BitsPerByte,
                    ref bufferPointer,
                    ref infoPointer);

            // The info block is needed only while configuring, so it is released as soon as the
            // call returns.
            Marshal.FreeHGlobal(headerCopy);
        }

        // CopyMemory is a header macro, not an export: kernel32 exports the copy as RtlMoveMemory.
        // The library is named without ".dll", which Windows loads all the same, so that Mono's
        // own map of kernel32.dll imports does not take it from the stand-in libkernel32.so.
        [DllImport("kernel32", EntryPoint = "RtlMoveMemory")]
        static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        /// <summary>
        /// Turns the bit count from GetPixelFormatSize into the bytes-per-pixel argument used in
        /// setup, for example 32 / 8 = 4 or 16 / 8 = 2.
        /// </summary>
        private const int BitsPerByte = 8;
        private Rectangle desktopRectangleToCapture;
        private Bitmap bitmap;
        /// <summary>
        /// Starts at zero, which UpdateBitmap and FreePointers read as not set up.
        /// </summary>
        private IntPtr bufferPointer = IntPtr.Zero;
        private IntPtr infoPointer;

        private BitmapData bitmapLockData;
    }
}
