/// <summary>
/// Computes a 32-bit FNV-1a hash of a string's UTF-16 characters: each character is XORed in, then
/// the value is multiplied by the prime, wrapping at 32 bits; null gives 0.
/// </summary>
internal sealed class FnvHasher
{
	private const uint Fnv32Prime = 16777619;
	private const uint Fnv32OffsetBasis = 2166136261;

	internal static uint ComputeHash(string s)
	{
		var result = default(uint);

		if (s != null)
		{
			result = Fnv32OffsetBasis;

			for (var i = 0; i < s.Length; i++)
			{
				result = (s[i] ^ result) * Fnv32Prime;
			}
		}

		return result;
	}
}
