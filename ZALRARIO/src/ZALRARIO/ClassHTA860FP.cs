/*
 * Runs a two-sample enrollment on a reader reached through Address, AddressExt and Nodeid, which
 * must be set beforehand, and saves each sample to a file. doEnrollBy800P opens a channel through
 * SYRANOR2400DLL and drives it with CDeivceFM800. doEnrollBy800 opens a socket through THTA830DLL
 * and sends numbered commands. Both run the same four steps per sample, each tried up to three
 * times with pauses. After the read step, 384 bytes from offset 12 of the 512-byte buffer are
 * written to 1_Test.data or 2_Test.data. Progress text from AppLang goes to onRecvStrCallback
 * subscribers, and a failed step closes the open connection and throws an Exception with a
 * localized message.
 */
using System;
using System.IO;
using System.IO.Ports;
using com.draromex.Common;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SDKLibrary.CommunicateTools;

namespace ZALRARIO
{
	public class ClassHTA860FP
	{
		private const int MAX_TEMPLATE_SIZE = 384;



		public delegate void RecvStrCallback(string str);
		private ClassHTA860FP.RecvStrCallback _onRecvStrCallback;
		private ClassHTA860FP.RecvStrCallback _onTimerCallback;
		private enDataBase _enDataBase;
		private string _cardNum;
		private bool _timedOut = false;
		private bool _isSaveToDB = false;
		public delegate void onEnrollLog(string str);

		/// <summary>
		/// Lock-free compare-and-swap accessors: each retries until its combined or reduced
		/// delegate is published over an unchanged snapshot, so concurrent subscribers are not
		/// lost.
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

		/// <summary>
		/// -1 means no socket is open. doEnrollBy800 opens one only when it sees -1, leaves it open
		/// after a successful run so the next call reuses it, and resets it to -1 on every failure.
		/// doEnrollBy800P keeps its own channel handle and sets this field to -1 only when its
		/// channel fails to open.
		/// </summary>
		private int lHandle = -1;

		/// <summary>
		/// Uses a 50 ms base delay and a 12000 timeout on the communicate tool. Once the channel is
		/// open, every exit, normal or thrown, closes it first.
		/// </summary>
		public void doEnrollBy800P()
		{
			int i_Delay_Time = 50;

			string str_Err1 = AppLang.GetText("msg002");
			string str_Msg1 = AppLang.GetText("msg007");

			string str_Msg2 = AppLang.GetText("msg009");
			string str_Err3 = AppLang.GetText("msg010");
			string str_Msg3 = AppLang.GetText("msg012");
			string str_Err5 = AppLang.GetText("msg020");

			string file_name = "Test.data";

			byte[] rd_tmp = new byte[512];
			uint usHandle = 0; // SYRANOR2400

			string addr = _address;
			int addr_ext = _addressExt;
			int nodeid = _nodeid;

			int iReturn = -1;

			bool bStatus = false;

			// HTA850
			iReturn = SYRANOR2400DLL.OpenChannel(addr, addr_ext, ref usHandle);
			// Nothing is open yet when OpenChannel fails, so the method throws without closing
			// anything.
			if (iReturn != 0)
			{
				lHandle = -1;

				throw new Exception(str_Err1);
			}

			ICommunicate communicateTool = SYRANOR2400DLL.GetCommunicateTool_ByHandle(usHandle);
			CDeivceFM800 device800 = new CDeivceFM800(communicateTool, nodeid);


			int inReadNum = 0;
			communicateTool.Timeout = 12000;

			byte[] recvBuffer = new byte[1024];


			// i is the sample count (2), k the current sample counting from 1, j the failed-try
			// counter and nMaxTryNum the try limit.
			for (int i = 2, j = 0, nMaxTryNum = 3, k = 1; k <= i; k++)
			{
				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg1 + k);

				// command 80
				j = 0;

				// Stops at the first success. Each failure sleeps 100 ms here, and three failures
				// leave j at 3, which triggers the throw below. Example: failing once and then
				// succeeding leaves j at 1, and the run continues.
				do
				{
					iReturn = 0;

					if (device800.DoDelCaptureFinger(recvBuffer, 0, ref inReadNum))  // 채취된 지문데이타 삭제(command 80)
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time * 2);
				} while (j < nMaxTryNum);

				if (j == nMaxTryNum)
				{
					iReturn = SYRANOR2400DLL.CloseChannel(usHandle);

					throw new Exception(str_Err1);
				}

				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg1 + "(" + k + "-1)");


				// command 81
				j = 0;

				iReturn = 0;
				inReadNum = 0;

				do
				{
					bStatus = device800.DoSetCaptureFinger1(recvBuffer, 0, ref inReadNum); // 채취된 지문데이타 capture(command 81)
					if (bStatus)
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time);
				} while (j < nMaxTryNum);

				// The capture steps test bStatus, which holds the last attempt's result, instead
				// of j.
				if (!bStatus)
				{
					iReturn = SYRANOR2400DLL.CloseChannel(usHandle);

					throw new Exception(str_Err3);
				}


				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg1 + "(" + k + "-2)");


				// command 82
				j = 0;

				iReturn = 0;

				do
				{
					bStatus = device800.DoSetCaptureFinger2(recvBuffer, 0, ref inReadNum); // 채취된 지문데이타 capture(command 82)
					if (bStatus)
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time);
				} while (j < nMaxTryNum);

				if (!bStatus)
				{
					iReturn = SYRANOR2400DLL.CloseChannel(usHandle);

					throw new Exception(str_Err3);
				}


				// command 83
				j = 0;

				iReturn = 0;

				do
				{
					// Both counters are reset before every attempt, and the data lands in rd_tmp.
					inReadNum = 0;
					int byteRead = 0;

					if (device800.DoGetFinger_Data(rd_tmp, ref byteRead, ref inReadNum)) // 채취된 지문데이타 전송(command 83)
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time);
				} while (j < nMaxTryNum);

				if (j == nMaxTryNum)
				{
					iReturn = SYRANOR2400DLL.CloseChannel(usHandle);

					throw new Exception(str_Err3);
				}

				// Byte 12 is the first byte saved below, so an unexpected reply is rejected before
				// any file is written.
				if (rd_tmp[12] != 0x45 /* E */ && rd_tmp[12] != 0x44 /* D */) // Check PS3 protocol header
				{
					iReturn = SYRANOR2400DLL.CloseChannel(usHandle);

					throw new Exception(str_Err3 + "X4445");
				}


				// 파일명에 번호기록
				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg3 + " (No." + k + ")");
				// The path is relative, so the file lands in the process's current directory.
				string full_name = k + "_" + file_name;

				FileStream fs = null;
				BinaryWriter binWriter = null;
				try
				{
					// An existing file is deleted first because FileMode.CreateNew throws when the
					// file already exists.
					if (File.Exists(full_name))
						File.Delete(full_name);

					fs = new FileStream(full_name, System.IO.FileMode.CreateNew);
					binWriter = new BinaryWriter(fs);

					// Start from 12th offset. And PS3 template total size is 384 bytes.
					binWriter.Write(rd_tmp, 12, MAX_TEMPLATE_SIZE);
					binWriter.Close();
					fs.Close();
				}
				catch (Exception)
				{
					// A sample that cannot be saved closes the file and the channel, as every other
					// failure does.
					if (fs != null) fs.Close();
					iReturn = SYRANOR2400DLL.CloseChannel(usHandle);
					throw;
				}

				fs = null;
				binWriter = null;

				// 150 ms pause before the next sample.
				System.Threading.Thread.Sleep(i_Delay_Time * 3);
			}

			// Reported only after both samples are saved.
			if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg2 + ": ok");

			// command 공급호출(CloseChannel)
			iReturn = SYRANOR2400DLL.CloseChannel(usHandle);
		}

		/// <summary>
		/// Same two-sample flow over a THTA830DLL socket, with a 500 ms base delay and a 12000
		/// timeout passed to every call. A call counts as succeeded when it returns 0.
		/// </summary>
		public void doEnrollBy800()
		{
			int i_Delay_Time = 500;

			string str_Err1 = AppLang.GetText("msg002");
			string str_Msg1 = AppLang.GetText("msg007");

			string str_Msg2 = AppLang.GetText("msg009");
			string str_Err3 = AppLang.GetText("msg010");
			string str_Msg3 = AppLang.GetText("msg012");
			string str_Err5 = AppLang.GetText("msg020");

			string file_name = "Test.data";
			string full_name = "";

			int iReturn = 0;
			byte[] rd_tmp = new byte[512];

			byte[] uartResult = new byte[6];
			int nRead = 0;

			uint timeout = 12000;

			// When a socket is already open, iReturn stays 0 and the check below passes.
			if (lHandle == -1)
				iReturn = THTA830DLL.HUNHTAOpenSocket(_address, _addressExt, ref lHandle);

			// A failed open closes and clears the handle, so the next call tries to open again.
			if (iReturn != 0)
			{
				iReturn = THTA830DLL.HUNHTACloseSocket(lHandle);
				lHandle = -1;

				throw new Exception(str_Err1);
			}

			System.Threading.Thread.Sleep(i_Delay_Time);

			for (int i = 2, j = 0, nMaxTryNum = 3, k = 1; k <= i; k++)
			{
				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg1 + k);

				// command 80
				j = 0;
				do
				{
					iReturn = 0;
					// This first step sleeps 1000 ms between failures, and the later steps sleep
					// 500 ms.
					if (THTA830DLL.htaHWWriteCommand24(lHandle, _nodeid, 74, rd_tmp, 0, uartResult, ref nRead, timeout) == 0)  // Succeded
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time * 2);
				} while (j < nMaxTryNum);

				if (j == nMaxTryNum)
				{
					iReturn = THTA830DLL.HUNHTACloseSocket(lHandle);
					lHandle = -1;

					throw new Exception(str_Err1);
				}


				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg1 + "(" + k + "-1)");


				// command 81
				j = 0;
				iReturn = 0;
				do
				{
					if (THTA830DLL.htaHWWriteCommand24(lHandle, _nodeid, 75, rd_tmp, 0, uartResult, ref nRead, timeout) == 0)  // Succeded
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time);
				} while (j < nMaxTryNum);

				if (j == nMaxTryNum)
				{
					iReturn = THTA830DLL.HUNHTACloseSocket(lHandle);
					lHandle = -1;

					throw new Exception(str_Err3);
				}


				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg1 + "(" + k + "-2)");


				// command 82
				j = 0;
				iReturn = 0;
				do
				{
					if (THTA830DLL.htaHWWriteCommand24(lHandle, _nodeid, 76, rd_tmp, 0, uartResult, ref nRead, timeout) == 0)  // Succeded
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time);
				} while (j < nMaxTryNum);

				if (j == nMaxTryNum)
				{
					iReturn = THTA830DLL.HUNHTACloseSocket(lHandle);
					lHandle = -1;

					throw new Exception(str_Err3);
				}


				// command 83
				j = 0;

				iReturn = 0;
				do
				{
					// Clear
					Array.Clear(uartResult, 0, uartResult.Length);
					Array.Clear(rd_tmp, 0, rd_tmp.Length);
					// nRead is reset to rd_tmp's 512-byte capacity before every attempt because
					// the read call takes it by ref.
					nRead = 512;

					if (THTA830DLL.htaHWReadCommand24(lHandle, _nodeid, 74, uartResult, 0, rd_tmp, ref nRead, timeout) == 0)  // Succeded
						break;

					j += 1;
					System.Threading.Thread.Sleep(i_Delay_Time);
				} while (j < nMaxTryNum);

				if (j == nMaxTryNum)
				{
					iReturn = THTA830DLL.HUNHTACloseSocket(lHandle);
					lHandle = -1;

					throw new Exception(str_Err3);
				}


				// 파일명에 번호기록
				if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg3 + " (No." + k + ") ");
				// These are the same names doEnrollBy800P writes, so either method overwrites the
				// other's files.
				full_name = k.ToString() + "_" + file_name;

				FileStream fs = null;
				BinaryWriter binWriter = null;
				try
				{
					if (File.Exists(full_name))
						File.Delete(full_name);

					fs = new FileStream(full_name, System.IO.FileMode.CreateNew);
					binWriter = new BinaryWriter(fs);

					// Start from 12th offset. And PS3 template total size is 384 bytes.
					binWriter.Write(rd_tmp, 12, MAX_TEMPLATE_SIZE);
					binWriter.Close();
					fs.Close();
				}
				catch (Exception)
				{
					// A sample that cannot be saved fails like the other steps.
					if (fs != null) fs.Close();
					// The socket is closed and lHandle cleared here too, so a later call opens a
					// fresh one.
					iReturn = THTA830DLL.HUNHTACloseSocket(lHandle);
					lHandle = -1;
					throw;
				}

				fs = null;
				binWriter = null;

				System.Threading.Thread.Sleep(i_Delay_Time * 3);
			}

			// No close follows on success: the socket stays open in lHandle for the next call.
			if (_onRecvStrCallback != null) _onRecvStrCallback(str_Msg2 + ": ok");
		}
	}
}
