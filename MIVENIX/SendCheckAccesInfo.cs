/*
 * Describes a request to check access for a badge or user on a reader. It can be built empty, from
 * a PassageInfos, from a badge and reader, or from a user and reader. Serialize writes a version
 * number, the reader, badge, user, manual and forced flags, then a Complement string carrying
 * badgeOubliPass, NPhotos and isFullBadgeNum. Deserialize reads them back in the same order.
 */
using System;
using System.IO;
using DMI;


namespace MIVENIX
{
public class SendCheckAccesInfo : SerializableDMI
	{
		private int _userId;
		private int _readerId;
		private bool _isManuel;
		private bool _forceAccessAllowed;
		private bool _isSecours;
		private int _NPhotos;

		public void setVersionSerialisation(int value)
		{
			_versionSerialisation = value;
		}
		public int getVersionSerialisation()
		{
			return _versionSerialisation;
		}
		
		public string badge
		{
			get { return _badge; }
			set { _badge = value; }
		}
		public int userId
		{
			get { return _userId; }
			set { _userId = value; }
		}
		public int readerId
		{
			get { return _readerId; }
			set { _readerId = value; }
		}
		public bool isManuel
		{
			get { return _isManuel; }
			set { _isManuel = value; }
		}
		public DateTime dateTime
		{
			get { return _dateTime; }
			set { _dateTime = value; }
		}
		public bool forceAccessAllowed
		{
			get { return _forceAccessAllowed; }
			set { _forceAccessAllowed = value; }
		}
		public string badgeOubliPass
		{
			get { return _badgeOubliPass; }
			set { _badgeOubliPass = value; }
		}


		public int NPhotos
		{
			get { return _NPhotos; }
			set { _NPhotos = value; }
		}
		
		public bool isSecours
		{
			get { return _isSecours; }
			set { _isSecours = value; }
		}
		
		public bool isFullBadgeNum
		{
			get { return _isFullBadgeNum; }
			set {  _isFullBadgeNum = value; }
		}
		
		/// <summary>
		/// The negation of isFullBadgeNum, which defaults to true.
		/// </summary>
		public bool isBadgeNumClient
		{
			get { return !_isFullBadgeNum; }
		}

		public string complement
		{
			get { return getComplement(); }
			set { setComplement(value); }
		}
		

		public void setComplement(string value)
		{
			// Null or empty input is ignored, and absent keys leave their fields unchanged.
			if (value == "" || value == null || value == string.Empty)
				return;
			
			Complement complement = new Complement(value);
			
			if (complement.keyExists("badgeOubliPass"))
				_badgeOubliPass = complement.getValue("badgeOubliPass");

			if (complement.keyExists("NPhotos"))
			{
				try 
				{
					_NPhotos = int.Parse(complement.getValue("NPhotos"));
				}
				catch 
				{
					// A non-numeric NPhotos value becomes 0.
					_NPhotos = 0;
				}
			}
			
			if (complement.keyExists("isFullBadgeNum"))
				_isFullBadgeNum = complement.getValue("isFullBadgeNum") == "1";

		}

		private string getComplement()
		{
			// All three keys are always written, even when empty or zero.
			Complement complement = new Complement();

			complement.setValue("badgeOubliPass", _badgeOubliPass);
			complement.setValue("NPhotos", _NPhotos.ToString());
			complement.setValue("isFullBadgeNum", _isFullBadgeNum);
			
			return complement.ToString();
		}
		
		
		/// <summary>
		/// Starts at the check-access class version (6).
		/// </summary>
		private int _versionSerialisation = CheckAccesInfos._versionClassCheckAcces;
		private string _badge = "";
		private string _badgeOubliPass = "";
		private DateTime _dateTime = DateTime.Now;
		private bool _isFullBadgeNum =  true;
		
		
		public SendCheckAccesInfo() {}
		
		/// <summary>
		/// Copies the badge, count as NPhotos, reader, manual flag, user, and isForced as
		/// forceAccessAllowed. jourHeure and isSecours are not copied, so dateTime keeps the
		/// construction time.
		/// </summary>
		public SendCheckAccesInfo(PassageInfos p)
		{
			_badge = p.badge;
			_NPhotos = p.count;
			_readerId = p.readerID;
			_isManuel = p.isManuel;
			_userId = p.userID;
			_forceAccessAllowed = p.isForced;
		}
		
		public SendCheckAccesInfo(string v_badge, int v_readerId)
		{
			_badge = v_badge;
			_readerId = v_readerId;
		}
		
		
		/// <summary>
		/// Same as the four-argument form with forced access off.
		/// </summary>
		public SendCheckAccesInfo(int v_userId, int v_readerId, bool v_isManuel) : this(v_userId,v_readerId,v_isManuel,false) {}
		public SendCheckAccesInfo(int v_userId, int v_readerId, bool v_isManuel, bool v_forceAccessAllowed)
		{
			_userId = v_userId;
			_readerId = v_readerId;
			_isManuel = v_isManuel;
			_forceAccessAllowed = v_forceAccessAllowed;
		}
		
		/// <summary>
		/// Joins badge, user, reader and manual flag with " | "; for example, badge "12", user 0
		/// and reader 3 give "12 | 0 | 3 | False".
		/// </summary>
		public override string ToString()
		{
			string[] strTab = {
								_badge,
								_userId.ToString(),
								_readerId.ToString(),
								isManuel.ToString()};
			return string.Join(" | ", strTab);
		}
		
		public void Serialize(Stream stream) 
		{
			BinaryWriter w = new BinaryWriter(stream);

			// Writes the shared static class version rather than _versionSerialisation, so
			// setVersionSerialisation does not change the output; dateTime and isSecours are not
			// part of the record.
			w.Write(CheckAccesInfos._versionClassCheckAcces);

			w.Write(_readerId);
			w.Write(_badge);
			w.Write(_userId);
			w.Write(_isManuel);
			w.Write(_forceAccessAllowed);
			w.Write(complement);
			
			w.Flush();
		}

		public void Deserialize(Stream stream) 
		{
			BinaryReader r = new BinaryReader(stream);
			
			// The version read is stored but does not change which fields follow.
			_versionSerialisation=r.ReadInt32();
	
			_readerId=r.ReadInt32();
			_badge=r.ReadString();
			_userId=r.ReadInt32();
			_isManuel=r.ReadBoolean();
			_forceAccessAllowed=r.ReadBoolean();
			complement=r.ReadString();
		}
	}
}
