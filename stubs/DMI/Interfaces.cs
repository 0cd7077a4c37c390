// Replacement for the DMI utility library (not part of the sources): the interfaces, delegates,
// event arguments and exceptions that the parts use.
using System;
using System.Data;
using System.IO;

namespace DMI
{
    /// <summary>An object that writes itself to a stream and reads itself back; each class owns its layout.</summary>
    public interface SerializableDMI
    {
        void Serialize(Stream stream);
        void Deserialize(Stream stream);
        int getVersionSerialisation();
        void setVersionSerialisation(int version);
    }

    /// <summary>The SQL surface of a database connection.</summary>
    public interface DMISQLInterface
    {
        int Exec(string sql);
        DataTable Select(string sql);
        int SelectInt(string sql);
        long SelectInt64(string sql);
        object SelectValue(string sql);
        string SelectString(string sql);
        long getID(string tableName);
    }

    /// <summary>Progress of a long load; returning false stops it.</summary>
    public delegate bool ProgressDelegate(int total, int current, string message);

    public class MsgEventArgs : EventArgs
    {
        public string msg;

        public MsgEventArgs(string msg)
        {
            this.msg = msg;
        }
    }

    public class DMICommunicationTimeOutException : Exception
    {
        public DMICommunicationTimeOutException() { }
        public DMICommunicationTimeOutException(string message) : base(message) { }
    }

    public class DMITimeOutException : DMICommunicationTimeOutException
    {
        public DMITimeOutException(string message) : base(message) { }
    }
}
