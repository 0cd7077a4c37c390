/*
 * A ReaderBase that sets its type to TouchPanel and a default name from its id. It parses an IP
 * from the connection text each time that text is set and appends the IP in ToStringDetails.
 */
using System;
using DMI;
using System.Net;

namespace MIVENIX
{
    public class TouchPanel : ReaderBase
    {
        protected IPAddress _IP = null;

        public IPAddress IP
        {
            get
            {
                return _IP;
            }
 
        }

        public TouchPanel(int v_id) :base(v_id)     

        {
            this.typePeriph = type.TouchPanel;
            _name = "TouchPanel " + v_id;
        }


        protected override void setconnexionInfo(string value)
        {
            base.setconnexionInfo(value);

            // Parses the text before the first ':', or all of it when there is none. Text that is
            // not an IP leaves IP null.
            IPAddress.TryParse(_connexionInfo.Split(':')[0], out _IP);
        }


        public override string ToStringDetails()
        {
            return base.ToStringDetails() + " - " +  (_IP != null ? _IP.ToString() : "");
        }


    }
}
