using System;
using System.Runtime.Serialization;

using SDK.Shared;

namespace SDK.HWMonitorManaged
{
    /// <inheritdoc />
    /// <summary>
    /// Exception related to HardwareMonitor errors.
    /// </summary>
    [Serializable]
    public class HardwareMonitorException : ComponentException, ISerializable
    {
        private readonly HWMonitorErrorCode hardwareErrorCode;

        /// <inheritdoc />
        /// <summary>
        /// Contructor building the object based off a Hardware Monitor error.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="raisedBy"></param>
        /// <param name="message"></param>
        public HardwareMonitorException(int errorCode, string raisedBy, string message = "") : base(errorCode, raisedBy, message)
        {
            // If the code cannot be parsed into the enum, it falls back to HWMERROR_BASE, while
            // ErrorCode keeps the raw integer.
            hardwareErrorCode = HWMonitorErrorCodeExtensions.ConvertToHWMErrorCode(errorCode);
            ErrorCode = errorCode;
            RaisedBy = raisedBy;
        }

        public HardwareMonitorException(string message, Exception innerException) : base(message, innerException)
        {
            // Wrapped exceptions carry no native code, so they are given HWMERROR_BASE.
            this.hardwareErrorCode = HWMonitorErrorCode.HWMERROR_BASE;
        }

        /// <summary>
        /// Reads back what GetObjectData wrote.
        /// </summary>
        protected HardwareMonitorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ErrorCode = info.GetInt32("ErrorCode");
            RaisedBy = info.GetString("RaisedBy");
            hardwareErrorCode = HWMonitorErrorCodeExtensions.ConvertToHWMErrorCode(ErrorCode);
        }

        public HWMonitorErrorCode HardwareErrorCode => hardwareErrorCode;

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These are serialized under the keys ErrorCode and RaisedBy, and the base data, the
            // message among it, is added after them.
            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("RaisedBy", RaisedBy);
            base.GetObjectData(info, context);
        }
    }
}
