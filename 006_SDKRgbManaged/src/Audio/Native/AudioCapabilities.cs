/*
 * Describes an audio format by channel layout, sample rate and sample depth, after a leading Size
 * field.
 */
using System;

namespace SDK.RgbManaged.Audio.Native
{
    public struct AudioCapabilities
    {
        public UInt32 Size;
        public AudioChannels Channels;
        public AudioSampleRate SampleRate;
        public AudioSampleDepth SampleDepth;
    }
}
