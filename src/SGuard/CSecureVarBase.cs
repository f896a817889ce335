using System;

namespace SGuard
{
	public partial class CSecureVarBase
	{
		/// <summary>
		/// One of the 20 slots a value may live in: the XORed value, the noise that an inactive slot
		/// gets back, and whether the slot holds the live value.
		/// </summary>
		public struct DATA_STRG
		{
			public byte[] acStorage;

			public byte[] acGarbage;

			public bool bActive;
		}
	}
}
