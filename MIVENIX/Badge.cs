/*
 * Parses a raw badge read into a site, a number, a type and a function, and provides the static
 * helpers for check digits, prox conversion and card-specific decoding. A read enters through a
 * constructor, which calls one checkbadge overload. A numeric read is parsed whole. A read whose
 * second character is 'A' is first tried as a SYTEL card and otherwise converted by proxToDMI. The
 * value is then split by ValidSiteID, decrypted when its site is not accepted, classified by
 * GetBadgeTypeFonction, and checked against the rules in the static badgeParams, which every
 * instance shares and which apply only when it is non-null. Rejections are raised as
 * AccesException with Badge_Invalide.
 */
using System;
using DMI;
namespace MIVENIX
{
    /// <summary>
    /// Badge Dmi il existe trois formats possibles :<br />
    /// badgeNum : lu en un numero expliquant le groupe et le numero de l'individu
    /// badgeX : badge en code barre avec site, badgeindividu et numéro de badge
    /// badgeProx :  badgeX mais dans l'autre sens
    /// </summary>
    public class Badge : BadgeBase
    {
        /// <summary>
        /// isInferieurToMinNumBadge uses this as its upper bound: numeric reads below it, other
        /// than the two constants below, count as short numbers.
        /// </summary>
        public const int MIN_BADGE_NUM = 99900;

        /// <summary>
        /// If a read equal to this value fails every check, the three-argument checkbadge makes it
        /// a technical forced-refusal badge instead of rethrowing.
        /// </summary>
        public const string BADGE_forcerRefus_std = "314159";
        /// <summary>
        /// In this class its only use is as an exclusion in isInferieurToMinNumBadge.
        /// </summary>
        public const string BADGE_config_defaut = "314160";

        /// <summary>
        /// Le badge = tout comme l'attribut static de "BadgeControl" <see cref="MIVENIX.BadgeControl"/>. Permet juste de gagner un peu d'accesibilité.
        /// </summary>
        public static BadgeParams badgeParams;

        /// <summary>
        /// With isNum true the whole read is parsed as a plain integer client number; with false it
        /// goes through the site and number decoding.
        /// </summary>
        public Badge(string badgeLu, bool isNum)
        {
            checkbadge(badgeLu, isNum);
        }
        /// <summary>
        /// Goes through the model-specific checkbadge with isNum false.
        /// </summary>
        public Badge(string v_badgeLu, ModeleBadge modelbadge)
        {
            checkbadge(v_badgeLu, false, modelbadge);
        }
        public Badge(string v_badgeLu, bool isNum, ModeleBadge modelbadge)
        {
            checkbadge(v_badgeLu, isNum, modelbadge);
        }
        /// <summary>
        /// This is the generic entry. _BadgeLu must be set before isBadgeSYTEL_On_STIDProx125 runs,
        /// because that check reads the field and not the argument.
        /// </summary>
        private void checkbadge(string badgeLu, bool isNum)
        {
            _BadgeLu = badgeLu;
            if (isNum)
                setBadgeAsBadgeNum(badgeLu);
            else
            {
                // A successful SYTEL read has already set _num and _site, and decoding stops here;
                // type and function are not assigned on this path.
                if (isBadgeSYTEL_On_STIDProx125())
                {
                    return;
                }

                // A second character 'A' marks a prox read. It is converted to the DMI digit
                // layout and flagged as prox, so the modulo rule and the unencrypted-prox rule
                // below treat it that way.
                if (badgeLu.Length > 2 && badgeLu[1] == 'A')
                {
                    badgeLu = proxToDMI(badgeLu);
                    checkbadge(badgeLu, isNum, true);
                }
                else
                    checkbadge(badgeLu, isNum, false);
            }
        }
        /// <summary>
        /// This is the core validation. On success, _site, _num, _Type and _Fonction describe the
        /// badge. Otherwise an exception leaves the method, except for the forced-refusal constant,
        /// which the catch handles.
        /// </summary>
        private void checkbadge(string badgeLu, bool isNum, bool isProx)
        {
            try
            {
                // When called from the generic prox path, this stores the converted value, so
                // _BadgeLu then holds the DMI layout rather than the raw read.
                _BadgeLu = badgeLu;
                if (isNum)
                    setBadgeAsBadgeNum(badgeLu);
                else
                {
                    if (isBadgeSYTEL_On_STIDProx125())
                    {
                        return;
                    }

                    // This covers direct calls from the model path that pass a prox read which has
                    // not been converted yet.
                    if (badgeLu.Length > 2 && badgeLu[1] == 'A')
                    {
                        isProx = true;
                        badgeLu = proxToDMI(badgeLu);
                    }

                    // Without configuration, the site-0, encryption and modulo rules below are all
                    // skipped.
                    bool badgeCheckOn = (badgeParams != null);
                    bool decrypte = false;
                    // ValidSiteID fills _site and _num as a side effect. Decryption is tried only
                    // when the raw value parses but its site is not accepted. A raw value that is
                    // not 10 or 12 characters long, or not numeric, throws before any decryption.
                    if (!ValidSiteID(badgeLu))
                    {
                        _BadgeDecrypt = Cryptage.Decrypte(badgeLu);
                        decrypte = true;
                        if (!ValidSiteID(_BadgeDecrypt))
                            throw new AccesException(codeAcces.Badge_Invalide, "Code site invalide");
                    }

                    // Classification uses the number that ValidSiteID just stored, which comes
                    // from the decrypted text when decryption ran.
                    GetBadgeTypeFonction();

                    if (_Fonction == BadgeFonction.FB_Inconnue ||
                        this._Type == BadgeType.NoBadge)
                    {
                        throw new AccesException(codeAcces.Badge_Invalide);
                    }

                    // Site 0 is refused unless autoriser_site_0 allows it; technical badges are
                    // exempt from this rule.
                    if (badgeCheckOn && badgeParams.autoriser_site_0 != true && this._Type != BadgeType.BadgeTechnique)
                        if (this._site == 0)
                            throw new AccesException(codeAcces.Badge_Invalide, "Site 0 non accepté");

                    // A client badge whose raw read already had an accepted site was never
                    // decrypted. The two flags decide separately whether that is allowed for
                    // bar-code reads and for prox reads.
                    if (badgeCheckOn && !decrypte && this._Type == BadgeType.BadgeClient) // un badge client non crypté
                    {
                        if (!isProx && badgeParams.codeBarreCrypted_only)
                            throw new AccesException(codeAcces.Badge_Invalide, "Badge code barre client non crypté interdit");
                        if (isProx && badgeParams.proxCrypted_only)
                            throw new AccesException(codeAcces.Badge_Invalide, "Badge de prox client non crypté interdit");
                    }
                    
                    // The last character is the check digit. It is validated against the decrypted
                    // text when decryption produced one, and against the read itself otherwise.
                    if (badgeCheckOn && badgeParams.controler_modulo && !isProx)
                    {   // Si on demande de vérifier le modulo, alors on ne peut pas checker un badge de prox (pas de modulo en prox)
                        string badgOutModulo = badgeLu;
                        if (_BadgeDecrypt != string.Empty)
                            badgOutModulo = _BadgeDecrypt;
                        if (!checkModuloDMI(badgOutModulo))
                            throw new AccesException(codeAcces.Badge_Invalide, "Modulo incorrect");                            
                    }                    
                }
            }
            catch (System.Exception)
            {
                // Any failure above, including parse errors, is replaced by a technical
                // forced-refusal badge when the read equals the constant; on the prox path this is
                // the converted value.
                if (badgeLu == BADGE_forcerRefus_std)
                {
                    _Fonction = BadgeFonction.FB_ForcerRefus;
                    _Type = BadgeType.BadgeTechnique;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// This entry is driven by the badge model, which decides which decoder runs. Most models
        /// fall back to the generic path.
        /// </summary>
        public void checkbadge(string v_badgeLu, bool isNum, ModeleBadge modelbadge)
        {
            try
            {
                if (isNum)
                {
                    setBadgeAsBadgeNum(v_badgeLu);
                    return;
                }
                switch (modelbadge)
                {
                    case ModeleBadge.ModeleUnknown:
                        checkbadge(v_badgeLu, false); break;// laisse le choix a l'utilisateur                         
                    case ModeleBadge.ModeleSTID_CarteJeuneMidiPyr:
                        setBadgeMidiPyrenees(v_badgeLu); break;
                    case ModeleBadge.ModeleSTID_LorraineMultipass:
                        setBadgeLorraineMultipass(v_badgeLu); break;
                    case ModeleBadge.ModeleSYTEL:
                        if (isBadgeSYTEL_On_STIDProx125()) break; // si OK, on sort
                        else checkbadge(v_badgeLu, false); break; // laisse le choix a l'utilisateur 
                    case ModeleBadge.ModeleCodeBarreDMI:
                    case ModeleBadge.ModeleCodeBarreDMI12:
                        // With no site list every site is accepted, so a raw read would pass
                        // ValidSiteID unchanged; decrypting first makes the split use the
                        // decrypted digits.
                        if(badgeParams == null || badgeParams.sitesID == null || badgeParams.sitesID.Length == 0 )
                            checkbadge(Cryptage.Decrypte(v_badgeLu), false);   
                        else
                            checkbadge(v_badgeLu, false); break; // laisse le choix a l'utilisateur 
                    // The read is treated as prox, but it is converted by proxToDMI only if its
                    // second character is 'A'.
                    case ModeleBadge.ModeleProxDMI: checkbadge(v_badgeLu, false, true); break;
                    case ModeleBadge.ModeleCartePuce:
                    case ModeleBadge.ModeleHandKey:
                    case ModeleBadge.ModeleDCN:
                    case ModeleBadge.ModeleCRIC:
                    case ModeleBadge.ModeleProxLattes:
                    case ModeleBadge.ModeleCodeBarreDMI10:
                    case ModeleBadge.ModeleARD:
                    case ModeleBadge.ModeleSTID_MyFare:
                        checkbadge(v_badgeLu, false); break; // laisse le choix a l'utilisateur 
                    default:
                        checkbadge(v_badgeLu, false); break; // laisse le choix a l'utilisateur 
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Numeric reads are client passages on site 0, and the whole string must parse as an int;
        /// for example "1234" gives _num 1234.
        /// </summary>
        private void setBadgeAsBadgeNum(string badgeLu)
        {
            _Fonction = BadgeFonction.FB_PassageClient;
            _Type = BadgeType.BadgeClient;
            _BadgeDecrypt = badgeLu;
            _IsCrypted = false;
            _site = 0;
            try
            {
                this._num = int.Parse(badgeLu);
            }
            catch
            {
                // A null read also makes int.Parse throw, so both cases end as Badge_Invalide,
                // each with its own message.
                if(badgeLu!=null)
                    throw new AccesException(codeAcces.Badge_Invalide, "badge : " + badgeLu);
                 else
                      throw new AccesException(codeAcces.Badge_Invalide, "pas de badge");
                
            }
        }
        
        public Badge(string badgeLu)
            : this(badgeLu, false)
        {
        }      

        /// <summary>
        /// Creates a client passage on site 0 without any read.
        /// </summary>
        public Badge()
        {
            _Type = BadgeType.BadgeClient;
            _Fonction = BadgeFonction.FB_PassageClient;
            _site = 0;
                
        }
        public Badge(string v_badgeLu, int v_num, BadgeFonction v_Fonction, BadgeType v_Type)
            : base(v_badgeLu, v_num, v_Fonction, v_Type)
        {

        }
                
        /// <summary>
        /// Builds a forgotten-ticket badge straight from the read, with no decoding or validation.
        /// </summary>
        public static Badge newBadgeOubliTicket(string v_badgelu)
        {
            Badge b = new Badge();
            b._BadgeLu = v_badgelu;
            b.Fonction = BadgeFonction.FB_PassageClient;
            b.Type = BadgeType.BadgeOubli;
            
            return b;
        }

        /// <summary>
        /// Splits a 10- or 12-character read into a 5-digit site and a 4- or 6-digit number, stored
        /// in _site and _num; the last character, the check digit, is left out. For example,
        /// "005010023456" gives site 501 and number 2345. Other lengths, or non-digits, throw
        /// Badge_Invalide.
        /// </summary>
        private bool ValidSiteID(string val)
        {
            string part1;
            string part2;

            if (val.Length == 10)
            {
                part1 = val.Substring(0, 5);
                part2 = val.Substring(5, 4);
            }
            else if (val.Length == 12)
            {
                part1 = val.Substring(0, 5);
                part2 = val.Substring(5, 6);				
            }
            else
                throw new AccesException(codeAcces.Badge_Invalide);
            try
            {
                _site = int.Parse(part1);
                _num = int.Parse(part2);
            }
            catch
            {
                throw new AccesException(codeAcces.Badge_Invalide);
            }

            // Site 0, a missing configuration and an empty site list all accept the badge;
            // otherwise the site must appear in sitesID.
            bool result = false;
            if (_site == 0)
                return true;

            if (badgeParams == null)
                return true;

            if (badgeParams.sitesID == null || badgeParams.sitesID.Length == 0)
                return true;

            for (int i = 0; i < badgeParams.sitesID.Length; i++)
                if (badgeParams.sitesID[i] == _site)
                    result = true;
            return result;
        }
        /// <summary>
        /// Classifies the badge by number range. 0 to 899999 is a client. 900000 to 999899 is
        /// disposable, with 900000 subtracted from the number. The two top ranges are technical,
        /// and only offsets 0 to 7 name a function: 999902 and 999992 both give FB_ForcerRefus,
        /// while 999920 gives FB_Inconnue. A 4-digit number from a 10-character read is always a
        /// client.
        /// </summary>
        private void GetBadgeTypeFonction()
        {
            this._Type = BadgeType.NoBadge;
            this._Fonction = BadgeFonction.FB_PassageClient;            
            if ((num >= 0) && (num <= 899999))
            {                
                this._Type = BadgeType.BadgeClient;             
            }
            else if ((num >= 900000) && (num <= 999899))
            {
                this._Type = BadgeType.BadgeJetable;
                this._num = num - 900000;
            }
            else if ((num >= 999900) && (num <= 999989))
                SetFonctionBadgeTech(num - 999900);
            else if ((num >= 999990) && (num <= 999999))
                SetFonctionBadgeTech(num - 999990);
            else
                this._Fonction = BadgeFonction.FB_Inconnue;
        }

        /// <summary>
        /// Rebuilds a prox read as DMI digits. With prox_badge_5_chiffres, the first four
        /// characters are dropped and the rest is zero-padded to 12. Otherwise the output is "00",
        /// a site digit, "0", character 4, "00" or "99", then everything from character 5, making
        /// it two characters longer: "0A05123456" becomes "005010023456".
        /// </summary>
        public static string proxToDMI(string value)
        {
            string result = "";
            try
            {
                if (value.Length < 5)
                    result = value;
                else if (badgeParams != null && badgeParams.prox_badge_5_chiffres)
                {
                    result = value.Substring(4).PadLeft(12, '0');
                }
                else
                {
                    char proxSite = '5';// prox 00051700007825-->00057007700007825
                    // If characters 3 and 4 are "00", the site digit is '0' instead of '5'.
                    if (value.Substring(3, 2) == "00") // prox 00001700007825-->00007007700007825
                        proxSite = '0';
                    // If characters 5 and 6 are "99", the fixed pair is "99", so "99" appears
                    // twice; otherwise the pair is "00".
                    if (value.Substring(5, 2) == "99")//prox 00055799100025-->00057007799100025
                        result = "00" + proxSite + "0" + value.Substring(4, 1) + "99" + value.Substring(5);
                    else
                        result = "00" + proxSite + "0" + value.Substring(4, 1) + "00" + value.Substring(5);
                }
            }
            catch
            {
                // Reads of length 5 or 6 fail the Substring(5, 2) call and are returned unchanged
                // from here.
                result = value;
            }
            return result;
        }
        

        /// <summary>
        /// Converts the hex read to a 64-bit decimal and keeps its last 8 digits: the low 5 are the
        /// badge number and the 3 above them the site. For example, decimal 1234567890123 gives
        /// badge 90123 and site 678.
        /// </summary>
        public static BadgeNumSite badgeNumFromBadgeSytel_readOnProxSTID125Khz(string badgeLu)
        {
            long badgelongdec = DMIConvert.HexToDec64(badgeLu);
            badgelongdec = badgelongdec % (long)(Math.Pow(10, 8));// on enleve le code 10 (client in France) et le preceder de 2 octets
            BadgeNumSite badgenumsite;
            badgenumsite.badgeNum = (int)(badgelongdec % (long)(Math.Pow(10, 5)));
            badgenumsite.codesite = (int)(badgelongdec / (long)(Math.Pow(10, 5)));
            return badgenumsite;            
        }
        /// <summary>
        /// Applies only to prox reads, with 'A' as the second character, when a SYTEL model is
        /// configured. The card's model comes from the number ranges, falling back to the global
        /// model when the range lookup returns ModeleUnknown. A conversion error or a zero badge
        /// number returns false, so normal decoding runs.
        /// </summary>
        bool isBadgeSYTEL_On_STIDProx125()
        {
            bool read = false;
            if (_BadgeLu.Length > 2 && _BadgeLu[1] == 'A') // on lit en Prox 125Khz
            {
                if (badgeParams != null && badgeParams.haveBadgeSytel) // l'utilisateur à décrit au moins un badge sytel (directemnt || par range), sinon on ne modifi
                {
                    try
                    {
                        BadgeNumSite badgenumsite = badgeNumFromBadgeSytel_readOnProxSTID125Khz(_BadgeLu);
                        if (badgenumsite.badgeNum == 0) // for Badge SYTEL the badgenum shout not be 0
                            return false;
                        ModeleBadge currentOrPerRangeSytel = badgeParams.getModeleBadgeFromRange(badgenumsite.badgeNum);
                        if (currentOrPerRangeSytel == ModeleBadge.ModeleSYTEL
                            || (currentOrPerRangeSytel == ModeleBadge.ModeleUnknown && badgeParams.modelebadge == ModeleBadge.ModeleSYTEL))// si le modele du current badge == sytel  || no modele par Range && le modele du current badge == sytel
                        {
                            _num = badgenumsite.badgeNum;
                            _site = badgenumsite.codesite;
                            read = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return read;
        }


        /// <summary>
        /// The card-model decoders set a client passage and derive the number from the card text
        /// alone; the site is left untouched.
        /// </summary>
        private void setBadgeMidiPyrenees(string v_badgeLu)
        {
            this._Fonction = BadgeFonction.FB_PassageClient;
            this._Type = BadgeType.BadgeClient;
            _num = SetBadgeMidiPyrenees(v_badgeLu);
        }

        /// <summary>
        /// Le badge midi pyrénées est composer de deux octets 00 et 01 qu'il faut ignorer.  
        /// </summary>
        /// <param name="v_badgeLu"></param>
        /// <returns></returns>
        public static int SetBadgeMidiPyrenees(string v_badgeLu)
        {
            // Keeps only hex digits, ignoring case, up to the first 10, and converts them.
            // Separators and other characters are skipped, so "00-01-ab" gives "0001ab", which is
            // 427. A conversion failure becomes Badge_Invalide.
            string hexa = "";
            char c;
            string v_badgeLu_lower = v_badgeLu.ToLower();
            for (int i = 0; i < v_badgeLu_lower.Length; i++)
            {
                c = v_badgeLu_lower[i];
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'))
                    hexa = hexa + c;
                if (hexa.Length >= 10)
                    break;
            }
            try
            {
                return DMIConvert.HexToDec(hexa);
            }
            catch
            {
                throw new AccesException(codeAcces.Badge_Invalide);
            }
        }

        /// <summary>
        /// Le badge midi pyrénées est composer de deux octets 00 et 01 qu'il faut ignorer.  
        /// </summary>
        /// <param name="badgenum"></param>
        /// <returns></returns>
        public static string midiPyrenees_badgeLuFromBadgeNum(int badgenum)
        {
            // Converts the number back to hexadecimal text with DMIConvert.DecToHex.
            return DMIConvert.DecToHex(badgenum);
        }

        private void setBadgeLorraineMultipass(string v_badgeLu)
        {
            this._Fonction = BadgeFonction.FB_PassageClient;
            this._Type = BadgeType.BadgeClient;
            _num = SetBadgeLorraineMultipass(v_badgeLu);
        }


        /// <summary>
        /// Les badges Lorraine multipass sont composé de deux parties N° Carte + N°Badge.
        /// On ignore le premier et on lit k'autre.
        /// De plus les octets de poids le plus fort et le plus faible sont inversés. il faut les remettres en ordre pour avoir le bon numero.        
        /// </summary>
        /// <param name="v_badgeLu"></param>
        /// <returns></returns>
        public static int SetBadgeLorraineMultipass(string v_badgeLu)
        {
            // Filters the read like the Midi-Pyrénées decoder, but stops at 8 hex digits, so only
            // the first 8 are converted.
            string hexa = "";
            char c;
            string v_badgeLu_lower = v_badgeLu.ToLower();
            for (int i = 0; i < v_badgeLu_lower.Length; i++)
            {
                c = v_badgeLu_lower[i];
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'))
                    hexa = hexa + c;
                if (hexa.Length >= 8)
                    break;
            }
            try
            {
                return DMIConvert.HexToDec(hexa);
            }
            catch
            {
                throw new AccesException(codeAcces.Badge_Invalide);
            }
        }

               
        /// <summary>
        /// Decrypts the read and treats it as a forgotten-ticket badge when the result starts with
        /// "77": characters 2 to 6 give num and characters 7 to 11 the individual number. Any
        /// failure returns false, and outputs assigned before the failure keep their values.
        /// </summary>
        public static bool isbadgeOubli(string badgeLu, out string badgeDecrypt, out int num, out int badgeIndividu)
        {
            num = 0;
            badgeIndividu = 0;
            badgeDecrypt = "";
            try
            {
                badgeDecrypt = Cryptage.Decrypte(badgeLu);

                if (badgeDecrypt.Substring(0, 2) == "77")
                {
                    num = int.Parse(badgeDecrypt.Substring(2, 5));
                    badgeIndividu = int.Parse(badgeDecrypt.Substring(7, 5));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
                
        public static bool isBadge(string badgeLu)
        {
            // With isBadgeNum, a read of exactly 7 characters counts as neither a badge nor a
            // badge number.
            return badgeLu.Length >= 8; //Doit être cohérent avec isBadgeNum
        }
        public static bool isDebugEndChar(char c)
        {
            return c == '*';
        }
        public static bool isBadgeNum(string badgeLu)
        {
            return badgeLu.Length <= 6;//Doit être cohérent avec isBadge
        }

        /// <summary>
        /// Vrai si le badge lu est un numero inferieur a MIN_BADGE_NUM (hors badges techniques standards)
        /// </summary>
        public static bool isInferieurToMinNumBadge(string badge)
        {
            // Strips a leading "0A" before parsing, so "0A12345" gives 12345 and returns true;
            // non-numeric text returns false.
            int valeur = 0;
            try
            {
                string badgeSansProx = badge;
                if (badge.IndexOf("0A") == 0)
                    badgeSansProx = badge.Substring(2, badge.Length - 2);
                valeur = int.Parse(badgeSansProx);
            }
            catch
            {
                return false;
            }
            if (valeur < MIN_BADGE_NUM && valeur.ToString() != BADGE_forcerRefus_std && valeur.ToString() != BADGE_config_defaut)
                return true;
            else
                return false;
        }

        public static string AddModuloDMI(string num)
        {
            return num + getModuloDMI(num).ToString();
        }

        /// <summary>
        /// Computes the check digit. Digits at even positions from the left count once; digits at
        /// odd positions count twice, with the two digits of the product added. The result is the
        /// digit that brings the total to a multiple of 10. For "1234": 1+4+3+8 = 16, which gives
        /// 4. A non-digit throws, and an empty string gives 0.
        /// </summary>
        public static int getModuloDMI(string num)
        {
            int result = 0;
            int partiel = 0;
            string mystr;
            for (int i = num.Length - 1; i >= 0; i--)
            {
                mystr = num[i].ToString();
                // (i + 2) % 2 + 1 is 1 for even i and 2 for odd i.
                partiel = int.Parse(mystr) * ((i + 2) % 2 + 1);
                result += partiel % 10 + partiel / 10;
            }
            result = (10 - result % 10) % 10;
            return result;
        }

        /// <summary>
        /// Recomputes the check digit over all but the last character, so "12344" is valid. An
        /// empty string throws.
        /// </summary>
        public static bool checkModuloDMI(string badgeWithModulo)
        {
            string sansmodulo = badgeWithModulo.Substring(0, badgeWithModulo.Length - 1);
            return AddModuloDMI(sansmodulo) == badgeWithModulo;
        }

        /// <summary>
        /// Builds the prox number: the site modulo 500 (left out for site 0), then the individual
        /// number padded to 4 digits, then a check digit computed over the full site. For site 501
        /// and individual 23: "1" + "0023" + the check digit of "5010023", which is 7, gives
        /// "100237".
        /// </summary>
        public static string getBadgeProxDMI(int site, int badgeIndividu)
        {
            int nsite125 = (site % 500);
            int modProx = getModuloDMI(site.ToString() + badgeIndividu.ToString().PadLeft(4, '0'));
            string result = "";
            if (site != 0)
                result = nsite125.ToString();
            result += badgeIndividu.ToString().PadLeft(4, '0') + modProx.ToString();
            return result;
        }

        /// <summary>
        /// A technical badge takes its function from its offset within the technical range.
        /// </summary>
        private void SetFonctionBadgeTech(int vnum)
        {
            _Type = BadgeType.BadgeTechnique;
            this._Fonction = GetDefaultFonction(vnum);
        }
        
        private static BadgeFonction GetDefaultFonction(int vNum)
        {
            switch (vNum)
            {
                case 0: return BadgeFonction.FB_LaisserPasser;
                case 1: return BadgeFonction.FB_Compteur;
                case 2: return BadgeFonction.FB_ForcerRefus;
                case 3: return BadgeFonction.FB_CleControleAcces;
                case 4: return BadgeFonction.FB_CleControleDebit;
                case 5: return BadgeFonction.FB_CleControleReservation;
                case 6: return BadgeFonction.FB_EssaiOuverture;
                case 7: return BadgeFonction.FB_AccesContinue;
                default: return BadgeFonction.FB_Inconnue;
            }
        }
        /// <summary>
        /// This is the inverse of GetDefaultFonction; any other function maps to 0, the same as
        /// FB_LaisserPasser.
        /// </summary>
        private static int getNumBadgeTech(BadgeFonction fonction)
        {
            switch (fonction)
            {
                case BadgeFonction.FB_LaisserPasser: return 0;
                case BadgeFonction.FB_Compteur: return 1;
                case BadgeFonction.FB_ForcerRefus: return 2;
                case BadgeFonction.FB_CleControleAcces: return 3;
                case BadgeFonction.FB_CleControleDebit: return 4;
                case BadgeFonction.FB_CleControleReservation: return 5;
                case BadgeFonction.FB_EssaiOuverture: return 6;
                case BadgeFonction.FB_AccesContinue: return 7;
                default: return 0;
            }
        }
        /// <summary>
        /// Returns "000009999923": site 0 with number 999992, which GetBadgeTypeFonction reads as
        /// the forced-refusal technical badge.
        /// </summary>
        public static string GetBadgeForcerRefusOK()
        {
            string basebadge = "0000099999" + getNumBadgeTech(BadgeFonction.FB_ForcerRefus);
            return AddModuloDMI(basebadge);
        }

    }
}
