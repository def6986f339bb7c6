/*
 * Ties a handle to a capture object; disposing it calls that object's CloseInput with this handle,
 * after a null check and suppressing finalization, then runs base disposal and ReleaseHandle.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using SDK.RgbManaged.Capture;
using SDK.Shared;

namespace SDK.RgbManaged
{
	public class RgbSafeHandle : SdkSafeHandle
	{
		private readonly RgbManagedCapture managedCaptureApi;

		public RgbSafeHandle(RgbManagedCapture captureApi)
		{
			managedCaptureApi = captureApi;
		}

		protected override void Dispose(bool disposing)
		{
			ValueGuards.ThrowIfNull(managedCaptureApi, "captureApi");

			GC.SuppressFinalize(this);
			managedCaptureApi.CloseInput(this);

			//DO NOT Dispose twice.
			base.Dispose(disposing);

			ReleaseHandle();
		}
	}
}
