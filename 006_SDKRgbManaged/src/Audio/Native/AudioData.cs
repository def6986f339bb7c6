/*
 * One audio block, holding its size, its start and end times and a pointer to its buffer.
 */
using System;

namespace SDK.RgbManaged.Audio.Native
{
    public struct AudioData
    {
        public UInt32 Size;
        public UInt64 StartTime;
        public UInt64 EndTime;
        public IntPtr AudioBuffer;
    }
}
