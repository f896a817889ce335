/*
 * Keeps numeric or bool values in memory in scrambled form and checks them for outside changes.
 * CSecureVar<T> turns a value into at most eight bytes. CSecureVarBase XORs those bytes with a
 * random per-instance key and writes them into a randomly chosen slot out of 20, refilling the
 * slot it leaves with random filler. Once NotifyEvent.SetCallback has run, each write also stores
 * a copy XORed with a second key, and each read compares against that copy and raises the callback
 * on a mismatch. WellRng supplies the random numbers from one static state shared by every
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SGuard
{
	internal static class NotifyEvent
	{
		public delegate void CallbackFalsificationNotify();

		public static bool bEnable;

		public static event CallbackFalsificationNotify CallbackFalsificationNotifyHandler;

		public static void NotifyFalsification()
		{
			if (NotifyEvent.CallbackFalsificationNotifyHandler != null)
			{
				NotifyEvent.CallbackFalsificationNotifyHandler();
			}
		}

		public static void SetCallback(NotifyEvent.CallbackFalsificationNotify callback)
		{
			NotifyEvent.bEnable = true;
			// Assignment replaces any earlier handler rather than adding to it. bEnable stays true
			// from then on, which turns on verification in every instance.
			NotifyEvent.CallbackFalsificationNotifyHandler = callback;
		}
	}

	public class WellRng
	{
		private const int WELLRNG512_TB_NUM = 16;

		private static uint _index = 0u;

		private static uint[] _state = new uint[]
		{
			414664567u, 2282248934u, 4279200368u, 1711684554u,
			2405801727u, 4167216745u, 1634467795u, 376229701u,
			3608007406u, 1308918612u, 956543938u, 2808555105u,
			1231636301u, 1047427035u, 2932959818u, 3654703836u
		};

		public WellRng()
		{
		}

		public static void WELLINIT()
		{
			System.Random random = new System.Random();
			// Only a random starting index is picked; the shared state table is not reseeded. Each
			// CSecureVarBase.Initialize calls this again.
			WellRng._index = (uint)random.Next(0, WELLRNG512_TB_NUM);
		}

		/// <summary>
		/// Each call mixes the state words at index, index+13 and index+9 (modulo 16), writes two
		/// words back, and returns the second one written.
		/// </summary>
		public static uint WELLRNG512()
		{
			uint a = WellRng._state[WellRng._index];
			uint c = WellRng._state[WellRng._index + 13u & 15u];
			uint b = a ^ c ^ a << 16 ^ c << 15;
			c = WellRng._state[WellRng._index + 9u & 15u];
			c ^= c >> 11;
			a = (WellRng._state[WellRng._index] = (b ^ c));
			uint d = a ^ (a << 5 & 3661901088u);
			// Adding 15 and masking with 15 steps the index back by one with wraparound, so 0
			// becomes 15.
			WellRng._index = (WellRng._index + 15u & 15u);
			a = WellRng._state[WellRng._index];
			WellRng._state[WellRng._index] = (a ^ b ^ d ^ a << 2 ^ b << 18 ^ c << 28);
			return WellRng._state[WellRng._index];
		}
	}

	public partial class CSecureVarBase
	{
		/// <summary>
		/// Per-instance random key XORed byte by byte with stored data; only the first m_nTypeSize
		/// bytes are used.
		/// </summary>
		protected byte[] m_abyDataXorKey;

		protected byte[] m_acVerifyStorage;

		protected byte m_byVerifXorKey;

		protected int m_nActiveIndex;

		public int m_nDataType;

		protected int m_nOldIndex;

		protected int m_nTypeSize;

		/// <summary>
		/// Twenty candidate slots. The slot marked bActive holds the current value; the others hold
		/// random filler.
		/// </summary>
		protected CSecureVarBase.DATA_STRG[] m_pstStrg;

		protected WellRng m_WellRng;

		public CSecureVarBase()
		{
		}

		protected bool AllocMem()
		{
			this.m_pstStrg = new CSecureVarBase.DATA_STRG[20];
			for (int i = 0; i < 20; i++)
			{
				this.m_pstStrg[i].acStorage = new byte[8];
				this.m_pstStrg[i].acGarbage = new byte[8];
			}
			this.m_acVerifyStorage = new byte[8];
			return true;
		}

		protected int GetCurrentStrgIndex()
		{
			// Uses the remembered index first, then scans for any active slot, and falls back to
			// slot 0.
			if (this.m_pstStrg[this.m_nActiveIndex].bActive)
			{
				return this.m_nActiveIndex;
			}
			for (int i = 0; i < 20; i++)
			{
				if (this.m_pstStrg[i].bActive)
				{
					return i;
				}
			}
			return 0;
		}

		protected int GetRandom(int nMin, int nMax)
		{
			// Maps the 32-bit output into [nMin, nMax] by remainder; GetRandom(0, 19) returns the
			// output modulo 20.
			return (int)((long)((ulong)WellRng.WELLRNG512()) % (long)(nMax - nMin + 1)) + nMin;
		}

		protected void GetStrgIndexToSave(out int nIndex, out int nOldIndex)
		{
			nIndex = 0;
			nOldIndex = 0;
			int currentStrgIndex = this.GetCurrentStrgIndex();
			int tries = 0;
			int candidateIndex = 0;
			// Up to ten draws try to avoid both the current slot and the previous one. If all ten
			// fail, the last draw is kept even if it is the current slot.
			while (++tries <= 10)
			{
				candidateIndex = this.GetRandom(0, 19);
				if (candidateIndex != currentStrgIndex && candidateIndex != this.m_nOldIndex)
				{
					break;
				}
			}
			// Records the slot being left so the next save avoids it as well.
			this.m_nOldIndex = currentStrgIndex;
			nOldIndex = currentStrgIndex;
			nIndex = candidateIndex;
		}

		protected int GetTickTime()
		{
			return Environment.TickCount;
		}

		protected void GetValue(byte[] pBuff, int nBuffSize)
		{
			if (nBuffSize == 0)
			{
				return;
			}
			if (nBuffSize <= 8 || this.m_nTypeSize <= nBuffSize)
			{
				int currentStrgIndex = this.GetCurrentStrgIndex();
				// Verification runs only while a callback is enabled, and the value is still
				// returned after a mismatch.
				if (NotifyEvent.bEnable && !this.VerifyValue(currentStrgIndex))
				{
					NotifyEvent.NotifyFalsification();
				}
				for (int i = 0; i < this.m_nTypeSize; i++)
				{
					pBuff[i] = (byte)(this.m_pstStrg[currentStrgIndex].acStorage[i] ^ this.m_abyDataXorKey[i]);
				}
			}
		}

		protected void Initialize(Type t)
		{
			WellRng.WELLINIT();
			// bool and char get fixed sizes of 1 and 2. Other types use their marshalled size,
			// such as 4 for int and 8 for double.
			if (t.Equals(typeof(bool)))
			{
				this.m_nTypeSize = 1;
			}
			else if (t.Equals(typeof(char)))
			{
				this.m_nTypeSize = 2;
			}
			else
			{
				this.m_nTypeSize = Marshal.SizeOf(t);
			}
			this.m_nActiveIndex = 0;
			this.m_nOldIndex = 0;
			this.m_abyDataXorKey = new byte[8];
			for (int i = 0; i < 8; i++)
			{
				this.m_abyDataXorKey[i] = (byte)this.GetRandom(0, 255);
			}
			this.m_byVerifXorKey = (byte)this.GetRandom(0, 255);
			this.AllocMem();
			this.SetMemInit(this.m_nTypeSize);
		}

		protected void SetIntegrityCheckValue(int nActiveIndex)
		{
			for (int i = 0; i < this.m_nTypeSize; i++)
			{
				this.m_acVerifyStorage[i] = (byte)(this.m_pstStrg[nActiveIndex].acStorage[i] ^ this.m_byVerifXorKey);
			}
		}

		protected void SetMemInit(int nTypeSize)
		{
			if (this.m_pstStrg == null)
			{
				return;
			}
			// Types larger than the 8-byte slot buffers get no filler and no initial value.
			if (nTypeSize > 8)
			{
				return;
			}
			for (int i = 0; i < 20; i++)
			{
				for (int j = 0; j < nTypeSize; j++)
				{
					byte b = (byte)this.GetRandom(0, 255);
					this.m_pstStrg[i].acStorage[j] = b;
					this.m_pstStrg[i].acGarbage[j] = b;
				}
			}
			// Slot 0 starts active. Storing eight zero bytes then moves a zero value into a fresh
			// random slot, so a new variable reads as zero or false.
			this.m_pstStrg[0].bActive = true;
			byte[] pBuff = new byte[8];
			this.SetValue(pBuff, pBuff.Length);
		}

		protected bool SetValue(byte[] pBuff, int nBuffSize)
		{
			// Rejects empty input, and input that is both longer than 8 bytes and shorter than the
			// type size.
			if (nBuffSize == 0 || nBuffSize > 8 && this.m_nTypeSize > nBuffSize)
			{
				return false;
			}
			int newIndex;
			int oldIndex;
			this.GetStrgIndexToSave(out newIndex, out oldIndex);
			for (int i = 0; i < this.m_nTypeSize; i++)
			{
				this.m_pstStrg[newIndex].acStorage[i] = (byte)(pBuff[i] ^ this.m_abyDataXorKey[i]);
			}
			this.m_nActiveIndex = newIndex;
			this.m_pstStrg[newIndex].bActive = true;
			// The vacated slot is overwritten with its filler and deactivated, so only the new
			// slot holds the value.
			if (newIndex != oldIndex)
			{
				Buffer.BlockCopy(this.m_pstStrg[oldIndex].acGarbage, 0, this.m_pstStrg[oldIndex].acStorage, 0, this.m_nTypeSize);
				this.m_pstStrg[oldIndex].bActive = false;
			}
			// Verification bytes are written only while a callback is enabled, so SetCallback must
			// run before values are stored for their later reads to verify.
			if (NotifyEvent.bEnable)
			{
				this.SetIntegrityCheckValue(newIndex);
			}
			return true;
		}

		protected bool VerifyValue(int nActiveIndex)
		{
			for (int i = 0; i < this.m_nTypeSize; i++)
			{
				byte verifyByte = (byte)(this.m_pstStrg[nActiveIndex].acStorage[i] ^ this.m_byVerifXorKey);
				if (verifyByte != this.m_acVerifyStorage[i])
				{
					return false;
				}
			}
			return true;
		}
	}

	public class CSecureVar<T> : CSecureVarBase
	where T : IConvertible
	{
		public CSecureVar()
		{
			this.Initialize(typeof(T));
		}

		public CSecureVar(T value)
		{
			this.Initialize(typeof(T));
			this.Set(value);
		}

		public T ConvertBool(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToBoolean(acBuff, 0), typeof(T));
		}

		public T ConvertDouble(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToDouble(acBuff, 0), typeof(T));
		}

		public T ConvertFloat(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToSingle(acBuff, 0), typeof(T));
		}

		public T ConvertInt16(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToInt16(acBuff, 0), typeof(T));
		}

		public T ConvertInt32(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToInt32(acBuff, 0), typeof(T));
		}

		public T ConvertInt64(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToInt64(acBuff, 0), typeof(T));
		}

		/// <summary>
		/// Decodes the buffer by type size. One byte becomes a bool or an Int16, two an Int16, four
		/// a float or an Int32, and eight a double or an Int64; Convert.ChangeType then casts the
		/// result to T.
		/// </summary>
		public T Get()
		{
			byte[] buffer = new byte[8];
			this.GetValue(buffer, buffer.Length);
			int typeSize = this.m_nTypeSize;
			if (typeSize == 1)
			{
				if (!typeof(T).Equals(typeof(bool)))
				{
					return this.ConvertInt16(buffer);
				}
				return this.ConvertBool(buffer);
			}
			if (typeSize == 2)
			{
				return this.ConvertInt16(buffer);
			}
			if (typeSize == 4)
			{
				if (!typeof(T).Equals(typeof(float)))
				{
					return this.ConvertInt32(buffer);
				}
				return this.ConvertFloat(buffer);
			}
			if (typeSize != 8)
			{
				return this.ConvertInt64(buffer);
			}
			if (!typeof(T).Equals(typeof(double)))
			{
				return this.ConvertInt64(buffer);
			}
			return this.ConvertDouble(buffer);
		}

		/// <summary>
		/// Non-floating values are widened to Int64, but SetValue keeps only the first m_nTypeSize
		/// bytes. On little-endian platforms these are the low bytes, so int 5 is stored as 05 00
		/// 00 00.
		/// </summary>
		public bool Set(T value)
		{
			// Rejects types larger than the 8-byte slot buffers.
			if (this.m_nTypeSize > 8)
			{
				return false;
			}
			byte[] bytes;
			if (typeof(T).Equals(typeof(float)))
			{
				bytes = BitConverter.GetBytes(Convert.ToSingle(value));
			}
			else if (typeof(T).Equals(typeof(double)))
			{
				bytes = BitConverter.GetBytes(Convert.ToDouble(value));
			}
			else
			{
				bytes = BitConverter.GetBytes(Convert.ToInt64(value));
			}
			return this.SetValue(bytes, bytes.Length);
		}
	}
}
