/*
 * Sends counts to a display over a serial port opened at 1200 baud. start opens the port once,
 * displayCount formats the value, and sendMessage writes it, waiting up to 500 for an
 * acknowledgement only when _waitACK is set. Port and send errors come back as false instead of
 * exceptions.
 */
using System;
using DMI;

namespace MIVENIX
{
    public class CompteurDMISerial : CompteurDMIDisplayInterface
    {
        private MIVENIXSerialPort _serialPort = null;
        private int _SerialBaudRate = 1200;
		private Boolean _waitACK = false;

        public CompteurDMISerial(int v_comNumber)
        {
            _serialPort = new MIVENIXSerialPort(v_comNumber, _SerialBaudRate);
        }

        public override String ToString()
		{
			return _serialPort.PortName;
		}
		public Boolean displayCount(int value)
		{
			// 42 becomes "0C0042"; values over four digits are not cut, so 12345 gives "0C12345".
			String strv =value.ToString().PadLeft(4,'0');
			strv = "0C" +strv;
			return sendMessage(strv);
		}
		/// <summary>
		/// ouverture, appele 1 fois
		/// </summary>
		/// <returns></returns>
		public Boolean  start()
		{
			try
			{
				_serialPort.Open();
				return init();
			}
			catch
			{
				return false;
			}
		}
		public void stop()
		{
			try
			{
				_serialPort.Close();
			}
			catch {}
		}

		public Boolean test()
		{
			Boolean flag=false;
			// The probe always skips the acknowledgement wait; the previous setting is put back
			// afterwards.
			Boolean saveWait = _waitACK;
			try
			{
                _waitACK = false;
				flag = this.displayCount(1234);
			}
			catch
			{
				flag= false;
			}
			_waitACK = saveWait;
			return flag;
		}
		private Boolean init()
		{
			return true;
		}
		private Boolean sendMessage(String msg)
		{
			try
			{
				_serialPort.sendString(msg);
                if (_waitACK)
                    return _serialPort.waitReceiveACK(500);
                return true;
			}
			catch
			{
				return false;
			}
		}

    }
}
