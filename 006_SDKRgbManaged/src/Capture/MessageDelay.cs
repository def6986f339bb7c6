/*
 * Holds a flag for showing messages and a delay value.
 */
namespace SDK.RgbManaged.Capture
{
    public class MessageDelay
    {
        public bool ShowMessages { get; set; }

        public int Delay { get; set; }
    }
}
