/*
 * Holds one badge's number, raw read value, type and function, and turns them into a binary record
 * or display strings. Serialize and Deserialize must stay in step: both handle the number, the
 * read string, the type and the function in that order. The site, decrypted value and crypted flag
 * are not written, so Deserialize leaves them as they were, while clone copies all seven fields.
 */
using System;
using System.IO;
using DMI;
using System.Security.Cryptography;

namespace MIVENIX
{
	/// <summary>
	/// classe de base, n'utilise p le site
	/// </summary>
	public class BadgeBase
	{
		protected Int32		_site=0;
		protected Int32		_num;
		protected BadgeFonction _Fonction;
		protected BadgeType _Type;
		protected string	_BadgeLu="";
		protected string	_BadgeDecrypt="";
		protected Boolean	_IsCrypted;

		public int		num						{get{return _num;}						set{_num=value;}}
		public string	BadgeLu					{get{return _BadgeLu;}					set{_BadgeLu=value;}}
		public BadgeType	Type				{get{return _Type;}						set{_Type=value;}}
		public BadgeFonction Fonction			{get{return _Fonction;}					set{_Fonction=value;}}

		public BadgeBase()
		{
		}
		public BadgeBase(string v_badgeLu, int v_num,
									BadgeFonction v_Fonction, 
									BadgeType v_Type)
		{
			_BadgeLu = v_badgeLu;
			_num = v_num;
			_Fonction=v_Fonction;
			_Type=v_Type;
		}

		public void clone(BadgeBase source)
		{
			_site					=source._site;
			_num					=source._num;
			_IsCrypted				=source._IsCrypted;
			_Type					=source._Type;
			_Fonction				=source._Fonction;
			_BadgeLu				=source._BadgeLu;
			_BadgeDecrypt			=source._BadgeDecrypt;
		}
       
		public void Serialize(Stream stream)
		{
			// The writer is not disposed, so the caller's stream stays open after the write.
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(_num);
			// A null read value is replaced by an empty string on the object itself before it is
			// written.
			if(_BadgeLu==null)
			{
				_BadgeLu="";
			}
			writer.Write(_BadgeLu);
			writer.Write((Int32)_Type);
			writer.Write((Int32)_Fonction);
		}
		public void Deserialize(Stream stream)
		{
			BinaryReader reader=new BinaryReader(stream);
			_num=reader.ReadInt32();
			_BadgeLu=reader.ReadString();
			_Type=(BadgeType)reader.ReadInt32();
			_Fonction=(BadgeFonction)reader.ReadInt32();
		}
		public String getBadgeNumFormatDMI()
		{
			// Site padded to five digits, number to six, then a trailing '0': site 12 and number
			// 345 give "000120003450".
			return _site.ToString().PadLeft(5,'0') +
				_num.ToString().PadLeft(6,'0') + '0'; 
		}
		public String toLogInfos()
		{
			return "Num : " + _num.ToString() + " - "
			+ "Site : " + _site.ToString() + " - "
			+ "Type : " + _Type.ToString() + " - "
			+ _Fonction.ToString();
		}
	}
}
