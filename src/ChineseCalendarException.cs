/*
 * A serializable exception whose constructors all hand their message, inner exception or
 * serialized state straight to the base Exception, adding no data of its own.
 */
using System;
using System.Runtime.Serialization;
namespace Common
{
    [Serializable]
    public class ChineseCalendarException : Exception
    {
        public ChineseCalendarException(String msg) : base(msg) { }
        public ChineseCalendarException() : base() { }
        public ChineseCalendarException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Exception implements ISerializable, so deserializing this subclass needs this
        /// constructor to rebuild its state from SerializationInfo.
        /// </summary>
        protected ChineseCalendarException(SerializationInfo serializationInfo,
                                      StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
