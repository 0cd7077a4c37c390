// Stand-in for the hand reader SDK (RecogSys.RdrAccess), not the real one: the serial line and
// the network of reader addresses on it, held in memory; no port is opened.
using System;
using System.Collections.Generic;

namespace RecogSys.RdrAccess
{
    public class CRsiComHandle
    {
        internal bool created;

        public virtual void Dispose()
        {
            created = false;
        }
    }

    public class CRsiComSerial : CRsiComHandle
    {
        /// <summary>The readers of the stand-in answer on any port number.</summary>
        public int Create(uint comPort)
        {
            created = true;
            Console.WriteLine("[hand reader stand-in] COM" + comPort + " ready");
            return 1;
        }

        /// <summary>Readers in memory answer at once, so the time-out changes nothing.</summary>
        public void SetRxTimeout(uint ms)
        {
        }
    }

    /// <summary>The readers attached to a line; they answer while the line is created.</summary>
    public class CRsiNetwork
    {
        internal static readonly List<CRsiReader> attached = new List<CRsiReader>();

        CRsiComHandle _com;
        readonly List<CRsiReader> _units = new List<CRsiReader>();

        internal string name = "";

        internal bool Answers
        {
            get { return _com != null && _com.created; }
        }

        public void SetCom(CRsiComHandle com)
        {
            _com = com;
        }

        public void SetNetworkName(string networkName)
        {
            name = networkName;
        }

        public void Attach(CRsiReader reader)
        {
            lock (attached)
            {
                if (reader.network != null)
                    reader.network.Detach(reader);
                _units.Add(reader);
                attached.Add(reader);
                reader.network = this;
            }
        }

        public void Detach(CRsiReader reader)
        {
            lock (attached)
            {
                if (_units.Remove(reader))
                    attached.Remove(reader);
                if (reader.network == this)
                    reader.network = null;
            }
        }

        /// <summary>-1 when the line was never set.</summary>
        public int GetNumUnits()
        {
            return _com == null ? -1 : _units.Count;
        }

        public void Dispose()
        {
            foreach (CRsiReader reader in _units.ToArray())
                Detach(reader);
        }
    }

    /// <summary>A data bank: 4096 bytes of user records.</summary>
    public class CRsiDataBank
    {
        byte[] _data = new byte[4096];

        public byte[] Get()
        {
            return (byte[])_data.Clone();
        }

        public void Set(byte[] data)
        {
            _data = (byte[])data.Clone();
        }
    }
}
