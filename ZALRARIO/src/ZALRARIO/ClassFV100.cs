/*
 * Sends commands to a device over an ICommunicate link and checks its replies. Each do method
 * calls Connect first, zeroes a buffer, puts the command bytes at its start, encrypts it as one
 * 16-byte block with Camellia_EncryptBlock at 128 bits using the caller's key table, sends it with
 * Talk, and decrypts the reply the same way. A method succeeds when the status bytes it checks
 * hold the expected values. doInit alone sends its frame unencrypted, and doReset alone compares
 * its reply without decrypting it. A false Connect makes a method return false or an empty array
 * without sending anything.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.Cryptography;
using com.draromex.Common;
using SDKLibrary.CommunicateTools;

namespace ZALRARIO
{
	public class ClassFV100
	{
		private const int MAX_TEMPLATE_SIZE = 384;

		private bool _timedOut = false;
		private bool _isSaveToDB = false;

		/// <summary>
		/// Native Cdecl entry points that read or fill the given byte arrays in place. Every
		/// encrypt or decrypt call in this class passes 128 as the key length, works on 16-byte
		/// blocks, and uses the bsubkey argument as the key table.
		/// </summary>
		[DllImport("H1EDLL.dll", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int DecodeMasterKey512(byte[] src, byte[] dst);

		[DllImport("H1EDLL.dll", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Camellia_Ekeygen(int keyBitLength, byte[] brawKey, byte[] keyTable);

		[DllImport("H1EDLL.dll", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Camellia_EncryptBlock(int keyBitLength, byte[] plaintext, byte[] keyTable, byte[] ciphertext);

		[DllImport("H1EDLL.dll", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Camellia_DecryptBlock(int keyBitLength, byte[] ciphertext, byte[] keyTable, byte[] plaintext);

		public delegate void RecvStrCallback(string str);
		private RecvStrCallback _onRecvStrCallback;
		private RecvStrCallback _onTimerCallback;

		public delegate void onEnrollLog(string str);
		
		/// <summary>
		/// Lock-free add: take a snapshot of the delegate, build the combined one, and publish it
		/// with CompareExchange only if the field still holds the snapshot. If another thread
		/// changed it meanwhile, the loop retries with the newer value, so no subscriber is lost.
		/// </summary>
		public event RecvStrCallback onRecvStrCallback
		{
			add
			{
				RecvStrCallback inst = this._onRecvStrCallback;
				RecvStrCallback local;
				do
				{
					local = inst;
					RecvStrCallback target = (RecvStrCallback)Delegate.Combine(local, value);
					inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onRecvStrCallback, target, local);
				}
				while (!object.ReferenceEquals(inst, local));
			}
			// Same compare-and-swap retry, with Delegate.Remove in place of Combine.
			remove
			{
				RecvStrCallback inst = this._onRecvStrCallback;
				RecvStrCallback local;
				do
				{
					local = inst;
					RecvStrCallback target = (RecvStrCallback)Delegate.Remove(local, value);
					inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onRecvStrCallback, target, local);
				}
				while (!object.ReferenceEquals(inst, local));
			}
		}

		/// <summary>
		/// Same compare-and-swap accessors as onRecvStrCallback, over _onTimerCallback.
		/// </summary>
		public event RecvStrCallback onTimerCallback
		{
			add
			{
				RecvStrCallback inst = this._onTimerCallback;
				RecvStrCallback local;
				do
				{
					local = inst;
					RecvStrCallback target = (RecvStrCallback)Delegate.Combine(local, value);
					inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onTimerCallback, target, local);
				}
				while (!object.ReferenceEquals(inst, local));
			}
			remove
			{
				RecvStrCallback inst = this._onTimerCallback;
				RecvStrCallback local;
				do
				{
					local = inst;
					RecvStrCallback target = (RecvStrCallback)Delegate.Remove(local, value);
					inst = Interlocked.CompareExchange<RecvStrCallback>(ref this._onTimerCallback, target, local);
				}
				while (!object.ReferenceEquals(inst, local));
			}
		}

		private enDataBase _enDataBase;
		public enDataBase EnDataBase
		{
			get
			{
				return _enDataBase;
			}
			set
			{
				_enDataBase = value;
			}
		}

		private string _cardNum;
		public string CardNum
		{
			get
			{
				return _cardNum;
			}
			set
			{
				_cardNum = value;
			}
		}

		public bool IsSaveToDB
		{
			get
			{
				return _isSaveToDB;
			}
			set
			{
				_isSaveToDB = value;
			}
		}

		private string _address = null;
		public string Address
		{
			get
			{
				return _address;
			}
			set
			{
				_address = value;
			}
		}

		private int _addressExt = 0;
		public int AddressExt
		{
			get
			{
				return _addressExt;
			}
			set
			{
				_addressExt = value;
			}
		}

		private int _nodeid = 0;
		public int Nodeid
		{
			get
			{
				return _nodeid;
			}
			set
			{
				_nodeid = value;
			}
		}

		private int lHandle = -1;

		/// <summary>
		/// Sends the three command bytes followed by the first 512 bytes of bMasterKey as one
		/// 515-byte frame, then decrypts the first reply block with bSubKey. Success needs the
		/// first three decrypted bytes to be zero. bMasterKey must hold at least 512 bytes, or
		/// Array.Copy throws before anything is sent.
		/// </summary>
		public bool doInit(ICommunicate tempSerial, byte[] bMasterKey, byte[] bSubKey)
		{
			bool bReturn = false;

			byte[] sendBuf = new byte[1024];

			byte[] outData = new byte[16];
			byte[] recvBuf = null;
			byte[] cmdData = { 0x1f, 0x02, 0x00 };

			if (tempSerial.Connect() == true)
			{
				Array.Clear(sendBuf, 0, sendBuf.Length);

				Array.Copy(cmdData, sendBuf, 3);
				Array.Copy(bMasterKey, 0, sendBuf, 3, 512);

				// Communicate with device
				recvBuf = tempSerial.Talk(sendBuf, 0, 515);
				Camellia_DecryptBlock(128, recvBuf, bSubKey, outData);

				if (outData[0] == 0 & outData[1] == 0 & outData[2] == 0)
					bReturn = true;
			}

			return bReturn;
		}

		/// <summary>
		/// Returns the decrypted reply data, or an empty array on a failed connect, an empty reply
		/// or a checksum mismatch. iLevel is written only when the checksum matches.
		/// </summary>
		public byte[] doEnroll(ICommunicate tempSerial, byte[] bsubkey, ref int iLevel)
		{
			byte[] retRecvBuf = new byte[536];

			byte[] sendBuf = new byte[16];
			byte[] recvBuf = null;
			byte[] outData = new byte[16];
			byte[] cmdData = { 0x15, 0x00, 0x01, 0x01 };

			if (tempSerial.Connect() == true)
			{
				Array.Clear(sendBuf, 0, sendBuf.Length);

				Array.Copy(cmdData, sendBuf, 4);
				Camellia_EncryptBlock(128, sendBuf, bsubkey, outData);
				recvBuf = tempSerial.Talk(outData, 0, 16);
				// No reply is taken as an empty one.
				if (recvBuf == null) recvBuf = new byte[0];

				byte[] chk = new byte[16];
				// A 560-byte reply is 34 data blocks plus a 16-byte trailer at offset 544. The
				// trailer is decrypted on its own into chk and then cut off, so the loop decrypts
				// only the 544 data bytes. A reply of any other length leaves chk all zero and is
				// decrypted whole.
				if (recvBuf.Length == 560)
				{
					Array.Copy(recvBuf, 544, chk, 0, 16);
					Camellia_DecryptBlock(128, chk, bsubkey, outData);
					Array.Copy(outData, 0, chk, 0, 16);

					Array.Resize(ref recvBuf, 544);
				}

				// The result starts empty and grows by 16 bytes per block. Each block is decrypted
				// independently into the shared outData scratch, so its plaintext is copied out
				// before the next decrypt overwrites it.
				Array.Resize(ref retRecvBuf, 0);
				for (int i = 0; i < recvBuf.Length; i += 16)
				{
					byte[] recvBlock = new byte[16];

					Array.Copy(recvBuf, i, recvBlock, 0, 16);
					Camellia_DecryptBlock(128, recvBlock, bsubkey, outData);

					int idx = retRecvBuf.Length;

					Array.Resize(ref retRecvBuf, idx + 16);
					Array.Copy(outData, 0, retRecvBuf, idx, 16);
				}

				// Bytes 0 and 3 must be zero, and the XOR of every 4-byte word before the last
				// must equal the last word. For 544 bytes that folds the 135 words at offsets 0 to
				// 536 and compares the result with bytes 540 to 543. XOR of two bytes stays within
				// 0..255, so Convert.ToByte never overflows. An empty reply fails the check.
				if (retRecvBuf.Length > 0 && retRecvBuf[0] == 0 & retRecvBuf[3] == 0)
				{
					byte[] cs = new byte[4];
					cs[0] = retRecvBuf[0];
					cs[1] = retRecvBuf[1];
					cs[2] = retRecvBuf[2];
					cs[3] = retRecvBuf[3];

					for (int i = 4; i < retRecvBuf.Length - 4; i += 4)
					{
						cs[0] = Convert.ToByte(cs[0] ^ retRecvBuf[i]);
						cs[1] = Convert.ToByte(cs[1] ^ retRecvBuf[i + 1]);
						cs[2] = Convert.ToByte(cs[2] ^ retRecvBuf[i + 2]);
						cs[3] = Convert.ToByte(cs[3] ^ retRecvBuf[i + 3]);
					}

					if (cs[0] == retRecvBuf[retRecvBuf.Length - 4] & cs[1] == retRecvBuf[retRecvBuf.Length - 3] & cs[2] == retRecvBuf[retRecvBuf.Length - 2] & cs[3] == retRecvBuf[retRecvBuf.Length - 1])
					{
						// The level is the first decrypted trailer byte. When the reply was not
						// 560 bytes, chk is still all zero and iLevel becomes 0.
						iLevel = chk[0];

						return retRecvBuf;
					}
				}
			}

			return new byte[0];
		}

		/// <summary>
		/// recvBuf first holds the encrypted command and is then replaced by the reply. Success
		/// needs a reply of exactly three bytes, all zero.
		/// </summary>
		public bool doReset(ICommunicate tempSerial, byte[] bsubkey)
		{
			bool bReturn = false;

			byte[] sendBuf = new byte[16];
			byte[] recvBuf = new byte[16];
			byte[] cmdData = { 0x17, 0x00, 0x00 };

			if (tempSerial.Connect() == true)
			{
				Array.Clear(sendBuf, 0, sendBuf.Length);

				Array.Copy(cmdData, sendBuf, 3);
				Camellia_EncryptBlock(128, sendBuf, bsubkey, recvBuf);

				// Communicate with device
				recvBuf = tempSerial.Talk(recvBuf, 0, 16);

				if (recvBuf.Length == 3 && recvBuf[0] == 0 & recvBuf[1] == 0 & recvBuf[2] == 0)
					bReturn = true;
			}

			return bReturn;
		}

		/// <summary>
		/// iledsubcmd is both the third header byte and the count of bleddata bytes copied to
		/// offset 3. At most 13 bytes fit after the 3-byte header in a 16-byte block. A larger
		/// count, or one beyond bleddata's length, makes Array.Copy throw. A value outside 0..255
		/// makes Convert.ToByte throw. Example: 4 sends 0x11, 0x00, 0x04, then bleddata[0..3], then
		/// 9 zero bytes.
		/// </summary>
		public bool doSetLED(ICommunicate tempSerial, byte[] bsubkey, byte[] bleddata, int iledsubcmd)
		{
			bool bReturn = false;

			byte[] sendBuf = new byte[16];
			byte[] outData = new byte[16];
			byte[] outData2 = new byte[16];

			byte[] cmdData = { 0x11, 0x00, 0x00 };

			if (tempSerial.Connect() == true)
			{
				cmdData[2] = Convert.ToByte(iledsubcmd);

				Array.Clear(sendBuf, 0, sendBuf.Length);

				Array.Copy(cmdData, sendBuf, 3);
				Array.Copy(bleddata, 0, sendBuf, 3, iledsubcmd);
				Camellia_EncryptBlock(128, sendBuf, bsubkey, outData);

				// Communicate with device
				byte[] recvBuf = tempSerial.Talk(outData, 0, 16);
				Camellia_DecryptBlock(128, recvBuf, bsubkey, outData2);

				if (outData2[0] == 0 & outData2[1] == 0 & outData2[2] == 0)
					bReturn = true;
			}

			return bReturn;
		}

		/// <summary>
		/// Succeeds when decrypted reply byte 0 is zero and byte 3 is 1, a different test from the
		/// other commands. Request byte 3 is 0, left by Array.Clear.
		/// </summary>
		public bool doGetTouchSensor(ICommunicate tempSerial, byte[] bsubkey)
		{
			bool bReturn = false;

			byte[] sendBuf = new byte[16];
			byte[] outData = new byte[16];
			byte[] cmdData = { 0x28, 0x00, 0x01, 0x00 };

			if (tempSerial.Connect() == true)
			{
				Array.Clear(sendBuf, 0, sendBuf.Length);

				Array.Copy(cmdData, sendBuf, 3);
				Camellia_EncryptBlock(128, sendBuf, bsubkey, outData);

				// Communicate with device
				byte[] recvBuf = tempSerial.Talk(outData, 0, 16);

				// outData still holds the ciphertext just sent, so it is zeroed before the reply
				// is decrypted into it.
				Array.Clear(outData, 0, outData.Length);
				Camellia_DecryptBlock(128, recvBuf, bsubkey, outData);

				if (outData[0] == 0 & outData[3] == 1)
					bReturn = true;
			}

			return bReturn;
		}

		/// <summary>
		/// byPattern goes at offset 4 and byCount at offset 5 after the four header bytes. Success
		/// needs the first three decrypted reply bytes to be zero.
		/// </summary>
		public bool doBuzzer(ICommunicate tempSerial, byte[] bsubkey, byte byPattern, byte byCount)
		{
			bool bReturn = false;

			byte[] sendBuf = new byte[16];
			byte[] outData = new byte[16];

			byte[] cmdData = { 0x10, 0x00, 0x03, 0x02 };

			if (tempSerial.Connect() == true)
			{
				Array.Clear(sendBuf, 0, sendBuf.Length);

				Array.Copy(cmdData, sendBuf, 4);
				sendBuf[4] = byPattern;
				sendBuf[5] = byCount;
				Camellia_EncryptBlock(128, sendBuf, bsubkey, outData);

				// Communicate with device
				byte[] recvBuf = tempSerial.Talk(outData, 0, 16);

				Array.Clear(outData, 0, outData.Length);
				Camellia_DecryptBlock(128, recvBuf, bsubkey, outData);

				if (outData[0] == 0 & outData[1] == 0 & outData[2] == 0)
					bReturn = true;
			}

			return bReturn;
		}
	}
}
