
namespace HandKeyControl
{
    /// <summary>
    /// Message type 
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Explicit values keep each message category's number fixed, so reordering members does
        /// not change what receivers see.
        /// </summary>
        badge = 0,
        datalog = 1,
        status = 2,
        error = 3,
        info = 4,
        debug = 5
    }
    /// <summary>
    /// User Access on Hand
    /// </summary>
    public enum HandAcces
    {
        /// <summary>
        /// OK is zero, so a default HandAcces value means access granted.
        /// </summary>
        OK = 0,
        Denied = 1,
        HandLocked = 2
    }
    /// <summary>
    /// Delegate for external messaging
    /// </summary>
    public delegate void EventMsg(string val, MessageType msgType);

}
