/*
 * XORs each byte with a mask that is reused cyclically; applying the same mask again restores the
 * original bytes.
 */
namespace PRIVIVEX.Utils
{
	public static class CipherUtils
	{
		public static byte[] XOr(byte[] orig, byte[] mask)
		{
			var result = new byte[orig.Length];

			int j = 0;

			for (int i = 0; i < orig.Length; i++)
            {
				result [i] = (byte)(orig [i] ^ mask [j]);
				j++;

				if (j == mask.Length)
				{
					j = 0;
				}
			}

			return result;
		}
	}
}
