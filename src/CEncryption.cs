/// <summary>
/// XORs each input character with the key characters in turn, wrapping back to key[0] after the
/// last one, and keeps only the low byte of each result; an empty input returns an empty array.
/// </summary>
class CEncryption
{
	// strIn = 암호화할 내용
	// strKey = 비밀키
	// 리턴값 = 암호화된 byte code
	public static byte[] Encrypt(string strIn, string strKey)
	{
		char[] strInArray = strIn.ToCharArray();
		
		char[] strKeyArray = strKey.ToCharArray();
		
		byte[] bArray = new byte[strInArray.Length];
		int keyValueInteger = 0;

		for (int i = 0; i < strInArray.Length; i++)
		{
			bArray[i] = (byte)(strInArray[i] ^ strKeyArray[keyValueInteger]);
			keyValueInteger = keyValueInteger + 1;
			if (strKeyArray.Length <= keyValueInteger)
			{
				keyValueInteger = 0;
			}
		}
		
		return bArray;
	}
}
