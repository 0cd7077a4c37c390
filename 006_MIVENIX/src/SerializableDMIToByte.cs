using System.IO;

namespace MIVENIX
{
    public static class SerializableDMIToByte
    {
        static public byte[] toByte(DMI.SerializableDMI val)
        {
            MemoryStream aStream = new MemoryStream();
            val.Serialize(aStream);
            // GetBuffer returns the whole internal buffer, which can be longer than the serialized
            // data and have trailing zeros.
            return aStream.GetBuffer();
        }

        /// <summary>
        /// val is filled in from the bytes; nothing new is created.
        /// </summary>
        static public void fromByte(byte[] bytes, DMI.SerializableDMI val)
        {
            MemoryStream aStream = new MemoryStream(bytes);
            val.Deserialize(aStream);
        }
    }
}
