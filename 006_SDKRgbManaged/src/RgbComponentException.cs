using System;
using System.Runtime.Serialization;
using SDK.Shared;

namespace SDK.RgbManaged
{
	/// <summary>
	/// Represents errors from the Rgb layer
	/// </summary>
	[Serializable]
	public class RgbComponentException : ComponentException, ISerializable
	{
		/// <summary>
		/// Sets ErrorCode and RaisedBy here as well as passing them to the base constructor.
		/// </summary>
		public RgbComponentException(int errorCode, string raisedBy, string message = "")
			: base(errorCode, raisedBy, message)
		{
			ErrorCode = errorCode;
			RaisedBy = raisedBy;
		}

		/// <summary>
		/// Wraps another exception; no error code or sender is assigned by this constructor.
		/// </summary>
		public RgbComponentException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Reads back what GetObjectData wrote.
		/// </summary>
		protected RgbComponentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			ErrorCode = info.GetInt32("ErrorCode");
			RaisedBy = info.GetString("RaisedBy");
		}

		/// <summary>
		/// Writes the error code and sender, then the base data, the message among it.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ErrorCode", ErrorCode);
			info.AddValue("RaisedBy", RaisedBy);

			base.GetObjectData(info, context);
		}
	}
}
