using System;
using System.Runtime.Serialization;

namespace SDK.Shared
{
    /// <summary>
    /// An error raised by an SDK component, carrying the native error code and who raised it.
    /// </summary>
    [Serializable]
    public class ComponentException : Exception
    {
        public ComponentException(int errorCode, string raisedBy, string message) : base(message)
        {
            ErrorCode = errorCode;
            RaisedBy = raisedBy;
        }

        public ComponentException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ComponentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public int ErrorCode { get; protected set; }

        public string RaisedBy { get; protected set; }
    }
}
