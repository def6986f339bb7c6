/*
 * Loads the managed desktop capture API and hands out DesktopCapture objects that all share that
 * one API instance. The constructor only creates the API object; Initialise loads it and Dispose
 * disposes it.
 */
namespace SDK.DesktopCaptureEasy
{
    using System;
    using System.Drawing;
    using SDK.DesktopCaptureManaged;
    using SDK.Shared;

    public class DesktopCaptureFactory :
        IDisposable
    {
        public DesktopCaptureFactory()
        {
            DesktopCaptureApi = new DesktopCaptureManaged();
        }

        internal DesktopCaptureManaged DesktopCaptureApi { get; set; }

        public void Initialise()
        {
            try 
            {
                ValueGuards.ThrowIfNull(DesktopCaptureApi, nameof(DesktopCaptureApi)).Load();                
            }
            catch (DeskCaptComponentException e)
            {
                // Wraps a load failure again with a message naming
                // DesktopCaptureFactory::Initialise, keeping the original as the inner exception.
                throw new DeskCaptComponentException(
                    String.Format("{0}::Initialise", nameof(DesktopCaptureFactory)), 
                    e);
            }
        }

        public DesktopCapture CreateDesktopCapture(
            Bitmap bitmap, 
            Rectangle desktopArea)
        {
            var instance = new DesktopCapture(DesktopCaptureApi);
            instance.SetBitmap(bitmap);
            // SetBitmap ran first while no area was set, so the bitmap is locked and the capture
            // configured here. An empty area leaves the instance unconfigured.
            instance.SetDesktopAreaToCapture(desktopArea);

            return instance;
        }

        public void Dispose()
        {
            // Disposes the API that every DesktopCapture made by this factory was given.
            DesktopCaptureApi.Dispose();
            GC.SuppressFinalize(this);
        }
    }   
}
