using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Pdf document AES security handler.
	/// </summary>
	public class PdfAesSecurityHandler : PdfStandardSecurityHandler
	{

		byte[] m_SALT = new byte[] { 0x73, 0x41, 0x6C, 0x54 };
		CbcBlockCipher m_Encryptor;
		byte[] m_EncryptionKey;
		byte[] m_Ue;
		byte[] m_Oe;
		byte[] m_Perms;
		bool m_UseEnhancedPasswordAlgorithm;
		AesCbcCipher m_Encryptor2;

		/// <summary>
		/// Initializes new instance of PdfAesSecurityHandler class.
		/// </summary>
		public PdfAesSecurityHandler()
		{
			KeySize = 128;
			m_Encryptor = new CbcBlockCipher();
		}

		/// <summary>
		/// Encryption key size in bits. Default value is 128 bits. Valid values are 128 and 256.
		/// </summary>
		public override int KeySize
		{
			get
			{
				return base.KeySize;
			}
			set
			{
				switch (value)
				{
					case 128:
					case 256:
						base.KeySize = value;
						break;
					default:
						throw new ArgumentOutOfRangeException("KeySize", "Valid values for KeySize property are 128 and 256.");
				}
			}
		}

		/// <summary>
		/// Specifies whether to use enhanced password validation algorithm when KeySize is 256 bits. 
		/// Default value is false.
		/// </summary>
		public bool UseEnhancedPasswordValidation
		{
			get
			{
				return m_UseEnhancedPasswordAlgorithm;
			}
			set
			{
				m_UseEnhancedPasswordAlgorithm = value;
			}
		}

		/// <summary>
		/// Prepares initial encryption dictionary entries. Called while document is saved.
		/// </summary>
		/// <param name="id0Value">ID array first entry value.</param>
		internal override void ComputeKeys(byte[] id0Value)
		{
			if (KeySize == 128)
			{
				base.ComputeKeys(id0Value);
				return;
			}

			security = new Md5Digest();

			// generate encryption key
			m_EncryptionKey = new byte[32];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				rng.GetBytes(m_EncryptionKey);

			GenerateUserKey(m_EncryptionKey);

			GenerateOwnerKey(m_EncryptionKey);

			GeneratePerms(m_EncryptionKey);
		}

		/// <summary>
		/// Generates user key string (/U).
		/// </summary>
		/// <param name="encryptionKey">Encryption key.</param>
		private void GenerateUserKey(byte[] encryptionKey)
		{
			string plainTextPassword = SaslPrep.Prepare(UserPassword ?? "");
			byte[] pwdBuff1 = Encoding.UTF8.GetBytes(plainTextPassword);
			int pwdLength = pwdBuff1.Length > 127 ? 127 : pwdBuff1.Length;
			if (pwdLength < pwdBuff1.Length)
			{
				// maximum password length for aes is 127 utf-8 bytes
				byte[] pwdBuff = new byte[pwdLength];
				Buffer.BlockCopy(pwdBuff1, 0, pwdBuff, 0, pwdLength);
				pwdBuff1 = pwdBuff;
			}

			// generate validation salt
			Random rnd = new Random((int)DateTime.Now.Ticks + 1);
			byte[] validationSalt = new byte[16];
			for (int i = 0; i < validationSalt.Length; i++)
				validationSalt[i] = (byte)rnd.Next(256);

			byte[] pwdBuff2 = new byte[pwdLength + 8];
			Array.Copy(pwdBuff1, 0, pwdBuff2, 0, pwdLength);
			Array.Copy(validationSalt, 0, pwdBuff2, pwdLength, 8);

			Sha256Digest sha256 = new Sha256Digest();

			byte[] userKeyTmp = sha256.ComputeHash(pwdBuff2);
			if (m_UseEnhancedPasswordAlgorithm)
				userKeyTmp = ComputeStrongHash(pwdBuff1, userKeyTmp, null);
			userKey = new byte[48];

			Array.Copy(userKeyTmp, 0, userKey, 0, userKeyTmp.Length);
			Array.Copy(validationSalt, 0, userKey, userKeyTmp.Length, validationSalt.Length);

			// generate intermediate key
			byte[] keySalt = new byte[16];
			Array.Copy(pwdBuff1, 0, pwdBuff2, 0, pwdLength);
			Array.Copy(validationSalt, 8, pwdBuff2, pwdLength, 8);
			userKeyTmp = sha256.ComputeHash(pwdBuff2);
			if (m_UseEnhancedPasswordAlgorithm)
				userKeyTmp = ComputeStrongHash(pwdBuff1, userKeyTmp, null);

			m_Encryptor.Init(true, keySalt, userKeyTmp);

			m_Ue = new byte[32];

			m_Encryptor.ProcessBlock(encryptionKey, 0, m_Ue, 0);
			m_Encryptor.ProcessBlock(encryptionKey, 16, m_Ue, 16);
		}

		/// <summary>
		/// Generates owner key string (/O).
		/// </summary>
		/// <param name="encryptionKey">Encryption key.</param>
		private void GenerateOwnerKey(byte[] encryptionKey)
		{

			string plainTextPassword = SaslPrep.Prepare(OwnerPassword ?? "");
			byte[] pwdBuff1 = Encoding.UTF8.GetBytes(plainTextPassword);
			int pwdLength = pwdBuff1.Length > 127 ? 127 : pwdBuff1.Length;
			if (pwdLength < pwdBuff1.Length)
			{
				// maximum password length for aes is 127 utf-8 bytes
				byte[] pwdBuff = new byte[pwdLength];
				Buffer.BlockCopy(pwdBuff1, 0, pwdBuff, 0, pwdLength);
				pwdBuff1 = pwdBuff;
			}

			// generate validation salt
			Random rnd = new Random((int)DateTime.Now.Ticks + 2);
			byte[] validationSalt = new byte[16];
			for (int i = 0; i < validationSalt.Length; i++)
				validationSalt[i] = (byte)rnd.Next(256);

			byte[] pwdBuff2 = new byte[pwdLength + 8 + userKey.Length];
			Array.Copy(pwdBuff1, 0, pwdBuff2, 0, pwdLength);
			Array.Copy(validationSalt, 0, pwdBuff2, pwdLength, 8);
			Array.Copy(userKey, 0, pwdBuff2, pwdLength + 8, userKey.Length);

			Sha256Digest sha256 = new Sha256Digest();

			byte[] ownerKeyTmp = sha256.ComputeHash(pwdBuff2);
			if (m_UseEnhancedPasswordAlgorithm)
				ownerKeyTmp = ComputeStrongHash(pwdBuff1, ownerKeyTmp, userKey);
			ownerKey = new byte[48];

			Array.Copy(ownerKeyTmp, 0, ownerKey, 0, ownerKeyTmp.Length);
			Array.Copy(validationSalt, 0, ownerKey, ownerKeyTmp.Length, validationSalt.Length);

			// generate intermediate key
			byte[] keySalt = new byte[16];
			Array.Copy(pwdBuff1, 0, pwdBuff2, 0, pwdLength);
			Array.Copy(validationSalt, 8, pwdBuff2, pwdLength, 8);
			Array.Copy(userKey, 0, pwdBuff2, pwdLength + 8, userKey.Length);
			ownerKeyTmp = sha256.ComputeHash(pwdBuff2);
			if (m_UseEnhancedPasswordAlgorithm)
				ownerKeyTmp = ComputeStrongHash(pwdBuff1, ownerKeyTmp, userKey);

			m_Encryptor.Init(true, keySalt, ownerKeyTmp);

			m_Oe = new byte[32];
			m_Encryptor.ProcessBlock(encryptionKey, 0, m_Oe, 0);
			m_Encryptor.ProcessBlock(encryptionKey, 16, m_Oe, 16);
		}

		/// <summary>
		/// Generates perms string (/Perms)
		/// </summary>
		/// <param name="encryptionKey">Encryption key.</param>
		private void GeneratePerms(byte[] encryptionKey)
		{
			byte[] permissionsBlock = new byte[16];

			long _permissions = DocumentPermissionFlags;

			for (int i = 0; i < 8; i++)
			{
				permissionsBlock[i] = (byte)(_permissions >> ((8 * i)) & 0xFF);
			}
			permissionsBlock[8] = EncryptMetadata ? (byte)0x54 : (byte)0x46;
			permissionsBlock[9] = 0x61;
			permissionsBlock[10] = 0x64;
			permissionsBlock[11] = 0x62;

			// Generate random bytes.
			Random rnd = new Random((int)DateTime.Now.Ticks + 2);
			for (int i = 12; i < permissionsBlock.Length; i++)
				permissionsBlock[i] = (byte)rnd.Next(256);

			m_Perms = new byte[16];
			AesEngine aesEngine = new AesEngine();
			aesEngine.Init(true, encryptionKey);
			aesEngine.ProcessBlock(permissionsBlock, 0, m_Perms, 0);
		}

		/// <summary>
		/// Encrypt specified bytes.
		/// </summary>
		/// <param name="buffer">Source bytes.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Encrypted bytes.</returns>
		internal override byte[] Encrypt(byte[] buffer, int objNumber, int objGeneration)
		{
			long lData = GC.GetTotalMemory(false);
			long millis = DateTime.Now.Ticks + Environment.TickCount;

			byte[] ivBuffer = new byte[16];
			ivBuffer[0] = (byte)((long)(lData >> (1 * 7)) & 0xFF);
			ivBuffer[1] = (byte)((long)(lData >> (1 * 6)) & 0xFF);
			ivBuffer[2] = (byte)((long)(lData >> (1 * 5)) & 0xFF);
			ivBuffer[3] = (byte)((long)(lData >> (1 * 4)) & 0xFF);
			ivBuffer[4] = (byte)((long)(lData >> (1 * 3)) & 0xFF);
			ivBuffer[5] = (byte)((long)(lData >> (1 * 2)) & 0xFF);
			ivBuffer[6] = (byte)((long)(lData >> (1 * 1)) & 0xFF);
			ivBuffer[7] = (byte)((long)(lData & 0xFF));
			ivBuffer[8] = (byte)((long)(millis >> (1 * 7)) & 0xFF);
			ivBuffer[9] = (byte)((long)(millis >> (1 * 6)) & 0xFF);
			ivBuffer[10] = (byte)((long)(millis >> (1 * 5)) & 0xFF);
			ivBuffer[11] = (byte)((long)(millis >> (1 * 4)) & 0xFF);
			ivBuffer[12] = (byte)((long)(millis >> (1 * 3)) & 0xFF);
			ivBuffer[13] = (byte)((long)(millis >> (1 * 2)) & 0xFF);
			ivBuffer[14] = (byte)((long)(millis >> (1 * 1)) & 0xFF);
			ivBuffer[15] = (byte)((long)(millis & 0xFF));
			ivBuffer = security.ComputeHash(ivBuffer);

			byte[] key = KeySize == 128 ? GetObjectEncryptionKey(objNumber, objGeneration, m_SALT) : m_EncryptionKey;
			AesCbcCipher encryptor = new AesCbcCipher(true, key, ivBuffer);

			byte[] encryptedData = encryptor.DoFinal(buffer);
			return encryptedData;
		}

		/// <summary>
		/// Decrypts specified bytes.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Plain text bytes.</returns>
		internal override byte[] Decrypt(byte[] buffer, int objNumber, int objGeneration)
		{
			byte[] plainTextData = null;
			if (buffer.Length > 16)
			{
				// init vector bytes are stripped and new buffer is formed.
				byte[] ivBuffer = new byte[16];
				Array.Copy(buffer, 0, ivBuffer, 0, ivBuffer.Length);

				byte[] encryptedData = new byte[buffer.Length - ivBuffer.Length];
				Array.Copy(buffer, ivBuffer.Length, encryptedData, 0, encryptedData.Length);

				byte[] key = KeySize == 128 ? GetObjectEncryptionKey(objNumber, objGeneration, m_SALT) : m_EncryptionKey;
				AesCbcCipher decrypt = new AesCbcCipher(false, key, ivBuffer);

				try 
				{ 
					plainTextData = decrypt.DoFinal(encryptedData);
				}
				catch
				{
				}
			}

			return plainTextData;
		}

		/// <summary>
		/// Initializes aes stream encryptor.
		/// </summary>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		internal override void BeginStreamEncryption(int objNumber, int objGeneration)
		{
			long lData = GC.GetTotalMemory(false);
			long millis = DateTime.Now.Ticks + Environment.TickCount;

			byte[] ivBuffer = new byte[16];
			ivBuffer[0] = (byte)((long)(lData >> (1 * 7)) & 0xFF);
			ivBuffer[1] = (byte)((long)(lData >> (1 * 6)) & 0xFF);
			ivBuffer[2] = (byte)((long)(lData >> (1 * 5)) & 0xFF);
			ivBuffer[3] = (byte)((long)(lData >> (1 * 4)) & 0xFF);
			ivBuffer[4] = (byte)((long)(lData >> (1 * 3)) & 0xFF);
			ivBuffer[5] = (byte)((long)(lData >> (1 * 2)) & 0xFF);
			ivBuffer[6] = (byte)((long)(lData >> (1 * 1)) & 0xFF);
			ivBuffer[7] = (byte)((long)(lData & 0xFF));
			ivBuffer[8] = (byte)((long)(millis >> (1 * 7)) & 0xFF);
			ivBuffer[9] = (byte)((long)(millis >> (1 * 6)) & 0xFF);
			ivBuffer[10] = (byte)((long)(millis >> (1 * 5)) & 0xFF);
			ivBuffer[11] = (byte)((long)(millis >> (1 * 4)) & 0xFF);
			ivBuffer[12] = (byte)((long)(millis >> (1 * 3)) & 0xFF);
			ivBuffer[13] = (byte)((long)(millis >> (1 * 2)) & 0xFF);
			ivBuffer[14] = (byte)((long)(millis >> (1 * 1)) & 0xFF);
			ivBuffer[15] = (byte)((long)(millis & 0xFF));
			ivBuffer = security.ComputeHash(ivBuffer);

			byte[] key = KeySize == 128 ? GetObjectEncryptionKey(objNumber, objGeneration, m_SALT) : m_EncryptionKey;
			m_Encryptor2 = new AesCbcCipher(true, key, ivBuffer);
		}

		/// <summary>
		/// Encrypts specified bytes.
		/// </summary>
		/// <param name="buffer">Source buffer.</param>
		/// <param name="bufferOffset">The zero-based byte offset in buffer at which to begin copying the bytes.</param>
		/// <param name="count">The number of bytes to be copied.</param>
		/// <param name="outputStream">Output stream.</param>
		internal override void EncryptToStream(byte[] buffer, int bufferOffset, int count, Stream outputStream)
		{
			byte[] encryptedData = m_Encryptor2.ProcessBytes(buffer, bufferOffset, count);
			if (encryptedData != null)
				outputStream.Write(encryptedData, 0, encryptedData.Length);
		}

		/// <summary>
		/// Gets last bytes after encryption.
		/// </summary>
		/// <param name="outputStream">Output stream.</param>
		internal override void EndStreamEncryption(Stream outputStream)
		{
			byte[] lastBuffer = m_Encryptor2.DoFinal();

			if (lastBuffer != null)
				outputStream.Write(lastBuffer, 0, lastBuffer.Length);
		}

		/// <summary>
		/// Encrypt stream data copying bytes from inputStream to outputStream.
		/// </summary>
		/// <param name="inputStream">Input stream.</param>
		/// <param name="outputStream">Output stream.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		internal override void EncryptStream(Stream inputStream, Stream outputStream, int objNumber, int objGeneration)
		{
			long lData = GC.GetTotalMemory(false);
			long millis = DateTime.Now.Ticks + Environment.TickCount;

			byte[] ivBuffer = new byte[16];
			ivBuffer[0] = (byte)((long)(lData >> (1 * 7)) & 0xFF);
			ivBuffer[1] = (byte)((long)(lData >> (1 * 6)) & 0xFF);
			ivBuffer[2] = (byte)((long)(lData >> (1 * 5)) & 0xFF);
			ivBuffer[3] = (byte)((long)(lData >> (1 * 4)) & 0xFF);
			ivBuffer[4] = (byte)((long)(lData >> (1 * 3)) & 0xFF);
			ivBuffer[5] = (byte)((long)(lData >> (1 * 2)) & 0xFF);
			ivBuffer[6] = (byte)((long)(lData >> (1 * 1)) & 0xFF);
			ivBuffer[7] = (byte)((long)(lData & 0xFF));
			ivBuffer[8] = (byte)((long)(millis >> (1 * 7)) & 0xFF);
			ivBuffer[9] = (byte)((long)(millis >> (1 * 6)) & 0xFF);
			ivBuffer[10] = (byte)((long)(millis >> (1 * 5)) & 0xFF);
			ivBuffer[11] = (byte)((long)(millis >> (1 * 4)) & 0xFF);
			ivBuffer[12] = (byte)((long)(millis >> (1 * 3)) & 0xFF);
			ivBuffer[13] = (byte)((long)(millis >> (1 * 2)) & 0xFF);
			ivBuffer[14] = (byte)((long)(millis >> (1 * 1)) & 0xFF);
			ivBuffer[15] = (byte)((long)(millis & 0xFF));
			ivBuffer = security.ComputeHash(ivBuffer);

			byte[] key = KeySize == 128 ? GetObjectEncryptionKey(objNumber, objGeneration, m_SALT) : m_EncryptionKey;
			AesCbcCipher encryptor = new AesCbcCipher(true, key, ivBuffer);

			byte[] sBuffer = new byte[1024];
			int streamlength;

			do
			{
				streamlength = inputStream.Read(sBuffer, 0, sBuffer.Length);
				if (streamlength > 0)
				{
					byte[] encryptedData = encryptor.ProcessBytes(sBuffer, 0, streamlength);
					if (encryptedData != null)
						outputStream.Write(encryptedData, 0, encryptedData.Length);
				}
			}
			while (streamlength >= sBuffer.Length);

			byte[] lastBuffer = encryptor.DoFinal();

			if (lastBuffer != null)
				outputStream.Write(lastBuffer, 0, lastBuffer.Length);
		}

		/// <summary>
		/// Encrypt specified bytes.
		/// </summary>
		/// <param name="buffer">Source bytes.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Encrypted bytes.</returns>
		internal override Stream Encrypt(Stream buffer, int objNumber, int objGeneration)
		{
			PdfBlockStream result = new PdfBlockStream();
			EncryptStream(buffer, result, objNumber, objGeneration);
			return result;
		}

		/// <summary>
		/// Decrypts specified stream.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Plain text bytes.</returns>
		internal override Stream Decrypt(Stream buffer, int objNumber, int objGeneration)
		{
			PdfBlockStream result = null;
			if (buffer.Length > 16)
			{
				buffer.Position = 0;
				byte[] ivBuffer = new byte[16];
				buffer.Read(ivBuffer, 0, ivBuffer.Length);

				byte[] key = KeySize == 128 ? GetObjectEncryptionKey(objNumber, objGeneration, m_SALT) : m_EncryptionKey;
				result = new PdfBlockStream();
				AesCbcCipher decrypt = new AesCbcCipher(false, key, ivBuffer);

				byte[] sBuffer = new byte[1024];
				int streamlength;

				do
				{
					streamlength = buffer.Read(sBuffer, 0, sBuffer.Length);
					if (streamlength > 0)
					{
						byte[] plainText_data = decrypt.ProcessBytes(sBuffer, 0, streamlength);
						if (plainText_data != null)
							result.Write(plainText_data, 0, plainText_data.Length);
					}
				}
				while (streamlength >= sBuffer.Length);

				byte[] list = decrypt.DoFinal();

				if (list != null)
					result.Write(list, 0, list.Length);
			}

			return result;
		}

		/// <summary>
		/// Generates o and u strings.
		/// </summary>
		/// <param name="isUserKey">True if generates u string, false if generates o string.</param>
		/// <param name="uBytes">Validation and key salt to populate u string.</param>
		/// <param name="ueString">Ue string.</param>
		/// <param name="oBytes">Validation and key salt to populate o string.</param>
		/// <param name="oeString">Oe string.</param>
		/// <param name="perms">Perms string.</param>
		internal void ComputeFileEncryptionKey(bool isUserKey, byte[] uBytes, byte[] ueString, byte[] oBytes, byte[] oeString, byte[] perms)
		{
			byte[] salt = new byte[8];
			byte[] tmpPwd = new byte[16];
			byte[] pwdBuffer2 = null;
			byte[] pwdBuffer = null;
			string password = isUserKey ? UserPassword : OwnerPassword;
			if (password == null)
				password = "";
			string plainTextPassword = SaslPrep.Prepare(password);
			byte[] pwdBuff1 = Encoding.UTF8.GetBytes(plainTextPassword);
			int pwdLength = pwdBuff1.Length > 127 ? 127 : pwdBuff1.Length;
			byte[] tempBuffer;
			if (uBytes.Length > 48)
			{
				tempBuffer = new byte[48];
				System.Buffer.BlockCopy(uBytes, 0, tempBuffer, 0, 48);
				uBytes = tempBuffer;
			}
			if (pwdLength < pwdBuff1.Length)
			{
				// maximum password length for aes is 127 utf-8 bytes
				byte[] _pwdBuff = new byte[pwdLength];
				System.Buffer.BlockCopy(pwdBuff1, 0, _pwdBuff, 0, pwdLength);
				pwdBuff1 = _pwdBuff;
			}
			if (isUserKey)
			{
				pwdBuffer = ueString;
				Array.Copy(uBytes, 40, salt, 0, 8);
				pwdBuffer2 = new byte[pwdLength + 8];
				Array.Copy(pwdBuff1, 0, pwdBuffer2, 0, pwdLength);
				Array.Copy(salt, 0, pwdBuffer2, pwdLength, 8);
			}
			else
			{
				pwdBuffer = oeString;
				Array.Copy(oBytes, 40, salt, 0, 8);
				pwdBuffer2 = new byte[pwdLength + 8 + 48];
				Array.Copy(pwdBuff1, 0, pwdBuffer2, 0, pwdLength);
				Array.Copy(salt, 0, pwdBuffer2, pwdLength, 8);
				Array.Copy(uBytes, 0, pwdBuffer2, pwdLength + 8, 48);
			}

			Sha256Digest sha256 = new Sha256Digest();

			byte[] file_key = sha256.ComputeHash(pwdBuffer2);
			if (Revision == 6)
			{
				if (isUserKey)
					file_key = ComputeStrongHash(pwdBuff1, file_key, null);
				else
					file_key = ComputeStrongHash(pwdBuff1, file_key, uBytes);
			}

			byte[] keySalt = new byte[16];

			CbcBlockCipher aes = new CbcBlockCipher();
			aes.Init(false, keySalt, file_key);

			m_EncryptionKey = new byte[32]; // 256 bits
			aes.ProcessBlock(pwdBuffer, 0, m_EncryptionKey, 0);
			aes.ProcessBlock(pwdBuffer, 16, m_EncryptionKey, 16);

			AesEngine aesEngine = new AesEngine();
			aesEngine.Init(false, m_EncryptionKey);
			aesEngine.ProcessBlock(perms, 0, tmpPwd, 0);
		}

		/// <summary>
		/// Generates encryption dictionary key values.
		/// </summary>
		/// <returns>PdfCosDictionaryContainer</returns>
		internal override PdfCosDictionaryContainer CreateEncryptDictionary()
		{
			int v, r;
			string cfm;

			if (KeySize == 256)
			{
				v = 5;
				r = m_UseEnhancedPasswordAlgorithm ? 6 : 5;
				cfm = "/AESV3";
			}
			else
			{
				v = 4;
				r = 4;
				cfm = "/AESV2";
			}

			PdfCosDictionaryContainer encryptionDictionary = base.CreateEncryptDictionary();

			if (m_Oe != null)
				encryptionDictionary["/OE"] = new PdfCosString(m_Oe);

			if (m_Ue != null)
				encryptionDictionary["/UE"] = new PdfCosString(m_Ue);

			if (m_Perms != null)
				encryptionDictionary["/Perms"] = new PdfCosString(m_Perms);

			encryptionDictionary["/V"] = new PdfCosNumber(v);
			encryptionDictionary["/R"] = new PdfCosNumber(r);
			encryptionDictionary["/StmF"] = new PdfCosName("/StdCF");
			encryptionDictionary["/StrF"] = new PdfCosName("/StdCF");

			PdfCosDictionary stdcf = new PdfCosDictionary();
			stdcf["/CFM"] = new PdfCosName(cfm);
			stdcf["/AuthEvent"] = new PdfCosName("/DocOpen");
			stdcf["/Length"] = new PdfCosNumber(KeySize);

			PdfCosDictionary cf = new PdfCosDictionary();
			cf["/StdCF"] = stdcf;

			encryptionDictionary["/CF"] = cf;

			if (!EncryptMetadata)
				encryptionDictionary["/EncryptMetadata"] = new PdfCosBoolean(false);

			return encryptionDictionary;
		}
	}
}
