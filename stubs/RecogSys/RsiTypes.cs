// Stand-in for the hand reader SDK (RecogSys.RdrAccess), not the real one: the records the
// commands fill in or take, as classes with only the members handkeycontrol.exe uses.
namespace RecogSys.RdrAccess
{
    public enum RSI_DATALOG_FORMAT
    {
        fgb8_dlog_good_pass,
        fgb8_dlog_insuffficient_score,
        fgb8_dlog_lockouted_fgp,
        fgb8_dlog_enrolled_fgp,
        fgb8_dlog_deleted_fgp
    }

    /// <summary>0 stands for every model other than MX2.</summary>
    public enum RSI_MODEL
    {
        MX2 = 1
    }

    public enum RSI_MEMORY_OPTIONS
    {
        RSI_MEMORY_128K,
        RSI_MEMORY_256K,
        RSI_MEMORY_640K
    }

    public enum RSI_AUTHORITY_LEVEL
    {
        _0, _1, _2, _3, _4, _5
    }

    public enum RSI_OUTPUT_STATE
    {
        RSI_UNLOCK_FOR_USER_SETTING,
        RSI_RELOCK_NOW
    }

    /// <summary>A user number, as text.</summary>
    public class RSI_ID
    {
        string _id = "";

        public void SetID(string id)
        {
            _id = id;
        }

        public string GetID()
        {
            return _id;
        }
    }

    /// <summary>The year counts from 2000.</summary>
    public class RSI_TIME_DATE
    {
        public byte second, minute, hour, day, month, year;
    }

    /// <summary>
    /// length: bytes of the reader's answer (44 or 46), 0 when the answer came back empty;
    /// dlog_rdy: datalog entries waiting in the reader.
    /// </summary>
    public class RSI_STATUS
    {
        public int length;
        public int dlog_rdy;

        public override string ToString()
        {
            return "dlog_rdy=" + dlog_rdy;
        }
    }

    public class RSI_DATALOG
    {
        public RSI_DATALOG_FORMAT format;
        public RSI_ID pOperand = new RSI_ID();
        public RSI_TIME_DATE pTimestamp = new RSI_TIME_DATE();
    }

    /// <summary>The last hand verification: its score and user.</summary>
    public class RSI_RESULTS
    {
        public int score;
        public RSI_ID pID = new RSI_ID();
    }

    public class RSI_READER_INFO
    {
        public int usersEnrolled;
        public RSI_MODEL model;
        public long sn;
        public RSI_MEMORY_OPTIONS memory;
    }

    public class RSI_SETUP_DATA
    {
        public int threshold;
        public int idLength;
    }

    public class RSI_CALIBRATION_DATA
    {
    }

    /// <summary>The 9 bytes of a hand template.</summary>
    public class RSI_TEMPLATE
    {
        byte[] _data = new byte[9];

        public byte[] Get()
        {
            return (byte[])_data.Clone();
        }

        public void Set(byte[] data)
        {
            _data = (byte[])data.Clone();
        }
    }

    public class RSI_USER_RECORD
    {
        public RSI_ID pID = new RSI_ID();
        public RSI_AUTHORITY_LEVEL authorityLevel;
        public ushort rejectThreshold;
        public byte timeZone;
        public RSI_TEMPLATE pTemplateVector = new RSI_TEMPLATE();
    }

    /// <summary>The 32 characters shown, two lines of 16.</summary>
    public class RSI_MESSAGE
    {
        string _text = "";

        public void Set(string text)
        {
            _text = text;
        }

        public string Get()
        {
            return _text;
        }
    }

    /// <summary>halfsecs: how long a message stays, in half seconds (0: until replaced).</summary>
    public class RSI_USER_SPECIFIC
    {
        public byte halfsecs;
    }

    /// <summary>userSpecific 0: for every user; 1: for the current user only.</summary>
    public class RSI_DISPLAY_MESSAGE
    {
        public byte userSpecific;
        public RSI_USER_SPECIFIC pUserSpecificUnion = new RSI_USER_SPECIFIC();
        public RSI_MESSAGE pMsg = new RSI_MESSAGE();
    }
}
