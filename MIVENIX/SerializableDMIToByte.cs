/*
 * Converts any DMI.SerializableDMI object to and from a byte array by running its Stream
 * serialization over a MemoryStream.
 */
using System.IO;

namespace MIVENIX
{
    public static class SerializableDMIToByte
    {
        static public byte[] toByte(DMI.SerializableDMI val)
        {
            MemoryStream aStream = new MemoryStream();
            val.Serialize(aStream);
            // Only the serialized bytes, not the stream's whole internal buffer.
            return aStream.ToArray();
        }

        /// <summary>
        /// Deserialize starts at the beginning of the array; any bytes after the object's record
        /// are left unread.
        /// </summary>
        static public void fromByte(byte[] bytes, DMI.SerializableDMI val)
        {
            MemoryStream aStream = new MemoryStream(bytes);
            val.Deserialize(aStream);
        }
    }
}
