/*
 * Drives a two-line serial display with 20 characters per line. Each message is cleaned, padded
 * and sent as one framed write, preceded by a separate clear byte. A temporary message arms a
 * one-shot timer. When the timer fires on a thread-pool thread, it puts the permanent lines back.
 * The port is opened on demand by open(), and the first successful open shows the permanent lines.
 * displayMessage is synchronized so the timer's redisplay and a caller's message cannot interleave
 * their bytes on the port.
 */
using System;
using System.IO.Ports;
using System.Threading;
using DMI;

namespace MIVENIX
{
	public class AfficheurPos
	{
		private const byte _carPerLine = 20;
		private const int _nLines = 2;
		/// <summary>
		/// Used both to limit and to pad each line, so the two formatted lines normally fill
		/// exactly 40 bytes of the frame.
		/// </summary>
		private const int _ncar = _carPerLine;

		/// <summary>
		/// Sent on its own by clear() before every message.
		/// </summary>
		private const byte effaceCar = 0x0C;

		/// <summary>
		/// Default lifetime of a temporary message, used as the timer's due time.
		/// </summary>
		private int _displayMsgDelay_ms = 3000;
		public int displayMsgDelay_ms
		{
			get { return _displayMsgDelay_ms; }
			set { _displayMsgDelay_ms = value; }
		}

		/// <summary>
		/// The permanent lines are shown at first open and after each temporary message expires;
		/// empty strings give a blank, space-padded display.
		/// </summary>
		private string _permanentMessageL1 = "";
		public string permanentMessageL1
		{
			get { return _permanentMessageL1; }
			set { _permanentMessageL1 = value; }
		}

		private string _permanentMessageL2 = "";
		public string permanentMessageL2
		{
			get { return _permanentMessageL2; }
			set { _permanentMessageL2 = value; }
		}

		/// <summary>
		/// Limits the automatic wait message to the first open of this instance; reopening after
		/// close() does not show it again.
		/// </summary>
		private bool _firstOpen = true;

		private SerialPort _com;
		private Timer _timerTempMsg;
		/// <summary>
		/// When true, displayMessage closes the port after each frame; the next message reopens it
		/// through open().
		/// </summary>
		private bool _closeComAfterSend;

		public AfficheurPos(int _comNum)
		{
			_com = new SerialPort("COM" + _comNum.ToString());
			_com.BaudRate = 9600;
			_com.DataBits = 8;
			_com.Parity = Parity.None;
			_com.StopBits = StopBits.One;

			// A due time and period of -1 create the timer disabled; only displayTempMessage arms
			// it.
			_timerTempMsg = new Timer(new TimerCallback(timerDelayElapsed), null, -1, -1);
		}

		public void open()
		{
			if (!_com.IsOpen)
			{
				// Open throws if the port cannot be opened, and _firstOpen is only cleared after
				// it succeeds.
				_com.Open();
				if (_firstOpen)
				{
					_firstOpen = false;

					// This reenters displayMessage, which calls open() again; the port is already
					// open so that returns at once, and the synchronized lock is reentrant on the
					// same thread.
					displayWaitMessage();
				}
			}
		}

		public void close()
		{ 
			if(_com.IsOpen)
				_com.Close();
		}

		// The temporary message's timer displays from another thread: one message at a time.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void displayMessage(string line1, string line2)
		{
			line1 = DMIString.SubString(line1, 0, _ncar);
			line2 = DMIString.SubString(line2, 0, _ncar);
			open();

			clear();

			// The frame is a fixed two-byte prefix, 40 text bytes and a trailing carriage return
			// (0x0D): 2 + 20*2 + 1 = 43 bytes.
			byte[] outBuffer = new byte[(_carPerLine * _nLines) + 3];

			string outLine1 = formatLine(line1);
			string outLine2 = formatLine(line2);

			byte[] byteList = DMIConvert.stringToBytes(outLine1 + outLine2);
			// The text starts at offset 2, right after the prefix.
			System.Array.Copy(byteList, 0, outBuffer, 2, (_carPerLine*_nLines));
			outBuffer[0] = 0x1B;
			outBuffer[1] = 0x46;
			outBuffer[(_carPerLine * _nLines) + 2] = 0x0D;
			_com.Write(outBuffer, 0, (_carPerLine * _nLines) + 3);

			if(_closeComAfterSend)
				close();
		}

		/// <summary>
		/// Accents are replaced first. Then each character that is not alphanumeric or one of , . -
		/// ' becomes a space, and the result is right-padded to 20. For example, "A&amp;B" gives "A
		/// B" followed by 17 spaces. PadRight never shortens, so the length limit comes from
		/// displayMessage.
		/// </summary>
		private string formatLine(string val)
		{
			string res = "";

			val = DMIString.replaceAccent(val);

			for (int i = 0; i < val.Length; i++)
				if(DMIString.isAlphaNum(val[i]) || val[i] == ',' || val[i] == '.' || val[i] == '-' || val[i] == '\'')
					res += val[i];
				else
					res += ' ';

			res = res.PadRight(_ncar, ' ');

			return res;
		}

		/// <summary>
		/// Only the first two entries are used; an empty array displays nothing and leaves the
		/// timer as it was.
		/// </summary>
		public void displayTempMessage(string[] lines)
		{
			if (lines.Length > 1)
				displayTempMessage(lines[0], lines[1], _displayMsgDelay_ms);
			else if (lines.Length > 0)
				displayTempMessage(lines[0], "", _displayMsgDelay_ms);
		}

		public void displayTempMessage(string line1, string line2)
		{
			displayTempMessage(line1, line2, _displayMsgDelay_ms);
		}

		/// <summary>
		/// Change(delay_ms, -1) re-arms the timer as one-shot, so a new temporary message restarts
		/// the countdown and the permanent lines return delay_ms after the latest one.
		/// </summary>
		public void displayTempMessage(string line1, string line2, int delay_ms)
		{
			displayMessage(line1, line2);
			_timerTempMsg.Change(delay_ms, -1);
		}

		public void displayWaitMessage()
		{
			displayMessage(_permanentMessageL1, _permanentMessageL2); ;
		}

		public void clear()
		{
			open();
			byte[] value = { effaceCar };
			_com.Write(value, 0, value.Length);
		}

		/// <summary>
		/// Runs on a thread-pool thread, where an unhandled exception would end the process, so
		/// display errors are swallowed here.
		/// </summary>
		private void timerDelayElapsed(object state)
		{
			try
			{
				displayWaitMessage();
			}
			catch
			{ }
		}
	}
}
