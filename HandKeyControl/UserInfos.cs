/*
 * Keeps a shared static list of reader users and converts each user to and from a 16-byte record:
 * five BCD bytes of ID, nine template bytes, one byte packing reject threshold and authority
 * level, and a zero byte. AddUsers parses reader memory into that list, and GetUsersDataBanks
 * packs the list back into 4096-byte banks. AddUser, AddOrUpdateUser, RemoveUser and GetUser all
 * match on the ID string. The display helpers build text from the ID, name and balance.
 */
using System;
using System.Collections;
using RecogSys.RdrAccess;

namespace HandKeyControl
{
	/// <summary>
	/// Description résumée de UserInfos.
	/// </summary>
	public class UserInfos
	{
		/// <summary>
		/// Created lazily by the Add methods and replaced outright by GetUsersDataBanks.
		/// </summary>
		static public ArrayList Users;

		public byte[] Template;
		public byte authorityLevel;
		public ushort reject;
		public string _IDRead;
		public string NomPrenom;
		public float solde;
		public int creditRepas;
		public int IsEleve;
		public int IsForfait;
		public int IsPrepaiement;
		public int LastScore;

		public UserInfos()
		{
			// Nine bytes, matching bytes 5 to 13 of a raw record.
			Template= new byte[9];
			// A value of -1 marks these fields as unset; GetFullUserInfos skips a creditRepas of
			// -1.
			IsEleve = -1;
			IsForfait = -1;
			creditRepas = -1;
			IsPrepaiement = -1;
		}
		/// <summary>
		/// Reads records one after another and stops at the first record whose first byte is 0xFF.
		/// When m reaches 15, the current byte (the record's 16th) is skipped rather than copied.
		/// The shared data buffer is reused because SetRawData copies out of it.
		/// </summary>
		static public void AddUsers(byte[] databank)
		{
			if(Users == null)
			{
				Users = new ArrayList();
			}
			byte[] data = new byte[16];
			int m=0;
			for(int i=0;i<databank.Length;i++)
			{
				if(m==15)
				{
					UserInfos NewUser = new UserInfos();
					NewUser.SetRawData(data);
					Users.Add(NewUser);
					m=0;
					continue;
				}
				if( (databank[i]==0XFF) & (m==0) )
				{
					break;
				}
				data[m]=databank[i];
				m++;
			}
		}

		/// <summary>
		/// Replaces the entry with the same ID string, or appends it. Returns true only when the
		/// user was appended.
		/// </summary>
		static public bool AddUser(UserInfos User)
		{
			bool found = false;

			//if a users is alreay lood in the list
			//we check the ID as the unic key and just replace the user
			if(Users == null)
			{
				Users = new ArrayList();
			}
			for(int i=0;i<Users.Count;i++)
			{
                if (((UserInfos)Users[i])._IDRead == User._IDRead)
                {
					Users[i] = User;
					found = true;
					break;
				}
			}
			if(!found)
				Users.Add(User);

			return !found;
		}

		/// <summary>
		/// Returns true when the user is new or its template differs from the one it replaces.
		/// Returns false only when the stored template is identical.
		/// </summary>
		static public bool AddOrUpdateUser(UserInfos User)
		{
			bool found = false;
			bool differentDef = true;

			//if a users is alreay lood in the list
			//we check the ID as the unic key and just replace the user
			if(Users == null)
			{
				Users = new ArrayList();
			}
			for(int i=0;i<Users.Count;i++)
			{
				if(((UserInfos)Users[i])._IDRead == User._IDRead)
				{
					differentDef = !User.SameTemplate((UserInfos)(UserInfos.Users[i]));
					Users[i] = User;
					found = true;
					break;
				}
			}
			if(!found)
				Users.Add(User);
			
			return differentDef;
		}
		static public void RemoveUser(int ID)
		{
			if(Users != null)
			{
				int nIndex=-1;
				for(int i=0;i<Users.Count;i++)
				{
					// Compares as integers, so a stored "007" matches ID 7.
					if(Int32.Parse(((UserInfos)Users[i])._IDRead)==ID)
					{
						nIndex=i;
						break;
					}
				}
				if(nIndex>=0)
					Users.RemoveAt(nIndex);
			}

		}

		/// <summary>
		/// Returns null when there is no list or no integer match.
		/// </summary>
		static public UserInfos GetUser(int ID)
		{
			UserInfos User = null;

			if(Users != null)
			{
				foreach(UserInfos info in UserInfos.Users)
				{
					if(Int32.Parse(info._IDRead) == ID)
					{
						User = info;
						break;
					}
				}
			}

			return User;
		}
		
		
		/// <summary>
		/// Each 16-byte record goes into 4096-byte banks prefilled with 0xFF, so 256 records fill a
		/// bank. The 0xFF padding is what ends AddUsers parsing. An empty list returns no banks.
		/// </summary>
		static public ArrayList GetUsersDataBanks(ArrayList TheUsers)
		{
			UserInfos.Users = TheUsers;
			
			ArrayList DataBanks = new ArrayList();
			byte[] Databank = new byte[4096];
			int i;
			for(i=0;i<Databank.Length;i++)
				Databank[i]=0xFF;
			int IDatabank=0;
			//for data banks are initialised to 4096 and we have to split all the 
			//users in parts that contains 4096 octets
			foreach(UserInfos User in UserInfos.Users)
			{
				byte[] data = User.GetRawData(); 
				for(int j=0;j<data.Length;j++)
				{
					Databank[IDatabank++]=data[j];
					if(IDatabank == 4096)
					{						
						DataBanks.Add(Databank);
						Databank = new byte[4096];
						for(int m=0;m<Databank.Length;m++)
							Databank[m]=0xFF;
						IDatabank=0;
					}

				}
			}
			//adjust the last data banks
			if(IDatabank!=0)
				DataBanks.Add(Databank);

			return DataBanks;
		}
		
		/// <summary>
		/// Level 5 means admin. Setting false leaves the level unchanged.
		/// </summary>
		public bool IsAdmin
		{
			get
			{
				return(this.authorityLevel == 5);
			}
			set
			{
				if(value)
					this.authorityLevel = 5;
			}
		}
		/// <summary>
		/// Returns 0 for an empty or non-numeric ID.
		/// </summary>
		public int GetID()
		{
			if(_IDRead=="")
				return 0;
			try
			{ 
				return Int32.Parse(_IDRead);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Return a code with the generic format 
		/// </summary>
		/// <param name="isBadge"></param>
		/// <returns></returns>
		public string GetBadge(bool isBadge)
		{
			if(isBadge)
			{
				return _IDRead;
			}
			else
			{
				//to force using of the Hand for reading
				return "HD"+_IDRead.PadLeft(8,'0');
			}
		}
		public string GetUserDisplay()
		{
			try
			{
				string info="";
				if((NomPrenom != null) && (NomPrenom!=""))
				{
					info = NomPrenom;
				}
				else if(_IDRead!="")
				{
					info = _IDRead;
				}
				else info="";
				return info;
			}
			catch
			{
				return "Erreur GetUserDisplay";
			}
		}
		public string GetFullUserInfos()
		{
			try
			{
				string info="";
				// A short ID is shown as an integer, which drops leading zeros.
				if(_IDRead!="" & _IDRead.Length < 7)
				{
					info+= Int32.Parse(_IDRead).ToString() + " ";
				}
				if(NomPrenom!="")
				{
					info+= NomPrenom + " ";
				}
				if(Params.Parametres.DisplaySolde)
				{
					info += "-Solde:" + solde.ToString()  + " ";
					if(creditRepas!=-1)
						info += "-Crédit repas : " + creditRepas.ToString();
				}
				return info;
			}
			catch
			{
				return "Erreur GetFullUserInfos";
			}
		}


		public void SetRawData(byte[] raw)
		{
			unsafe
			{
				byte[] tmp_ID = new byte[5];
				int i=0;
				for(i=0;i<5;i++)
				{
					tmp_ID[i]=raw[i];
				}
				
				fixed(byte *pt=&tmp_ID[0])
				{
					this._IDRead= CRsiReader.BCDtoString(pt,5);
				}
				for(i=5;i<14;i++)
				{
					Template[i-5]=raw[i];
				}

				// Byte 14 holds reject/10 times 8 plus the level. Example: 61 gives reject 7*10=70
				// and level 61%8=5.
				int ir = raw[14]/8;
				this.reject = (byte)(ir*10);
				this.authorityLevel = (byte)(raw[14]%8);
			}
		}

		

		public byte[] GetRawData()
		{
			byte[] data = new byte[16];
			byte[] tid = CRsiReader.StringToBCD(this._IDRead);
			if(_IDRead.CompareTo("100")==0)
				System.Threading.Thread.Sleep(10);
			int k=0;
			int i;
			// Right-aligns the BCD ID in bytes 0 to 4, so a shorter BCD result leaves its leading
			// bytes at zero.
			for(i=5-tid.Length;i<5;i++)
			{
				data[i]=tid[k++];
			}
			for(i=5;i<14;i++)
			{
				data[i]=Template[i-5];
			}
			// The reject value is rounded down to tens, so 75 is stored like 70. The level must
			// stay under 8 or it carries into the reject part.
			int ir = this.reject/10;
			data[14]= (byte)(ir*8+authorityLevel);
			data[15]= 0;
			return data;
		}
		/// <summary>
		/// Fills the template with 0xFF.
		/// </summary>
		public void setTemplateNoControl()
		{
			for(int i=0;i<Template.Length;i++)
			{
				Template[i] = 0xFF;
			}
		}
		public RSI_USER_RECORD GetRSI_USER_RECORD()
		{
			RSI_USER_RECORD UserRecord = new RSI_USER_RECORD();
			UserRecord.pID.SetID(_IDRead);
			UserRecord.authorityLevel = IntTo_RSI_AUTHORITY_LEVEL(this.authorityLevel);
			UserRecord.rejectThreshold = this.reject;
			UserRecord.timeZone = 0;
			UserRecord.pTemplateVector.Set(this.Template);

			return UserRecord;
		}
		public void SetRSI_USER_RECORD(RSI_USER_RECORD value)
		{
		}
		public byte RSI_AUTHORITY_LEVEL_ToInt(RSI_AUTHORITY_LEVEL val)
		{
			if(val== RSI_AUTHORITY_LEVEL._0)
				return 0;
			if(val== RSI_AUTHORITY_LEVEL._1)
				return 1;
			if(val== RSI_AUTHORITY_LEVEL._2)
				return 2;
			if(val== RSI_AUTHORITY_LEVEL._3)
				return 3;
			if(val== RSI_AUTHORITY_LEVEL._4)
				return 4;
			if(val== RSI_AUTHORITY_LEVEL._5)
				return 5;
			return 0;

		}
		/// <summary>
		/// Any value outside 0 to 5 maps to _0.
		/// </summary>
		public RSI_AUTHORITY_LEVEL IntTo_RSI_AUTHORITY_LEVEL(byte val)
		{
			if(val==0)
				return RSI_AUTHORITY_LEVEL._0;
			if(val==1)
				return RSI_AUTHORITY_LEVEL._1;
			if(val==2)
				return RSI_AUTHORITY_LEVEL._2;
			if(val==3)
				return RSI_AUTHORITY_LEVEL._3;
			if(val==4)
				return RSI_AUTHORITY_LEVEL._4;
			if(val==5)
				return RSI_AUTHORITY_LEVEL._5;
			return RSI_AUTHORITY_LEVEL._0;
		}
		/// <summary>
		/// Compares all nine template bytes.
		/// </summary>
		public bool SameTemplate(UserInfos User)
		{
			bool bret = true;
			for(int i =0;i<Template.Length;i++)
			{
				if(Template[i] != User.Template[i])
				{
					bret = false;
					break;
				}
			}
			return bret;
		}
	}
}
