/*
 * Derives and checks the password-based keys of a PDF encryption dictionary, and builds handlers
 * from a parsed dictionary. For writing, InitializeEncryption runs ComputeKeys, which pads both
 * passwords to 32 bytes and then builds the /O value, the MD5 file key and the /U value in that
 * order, each step feeding the next through shared fields; CreateEncryptDictionary then emits them
 * with the permission flags. For reading, CreateWithPassword calls ReadEncryptDictionary to pick
 * an AES or RC4 subclass and load /U, /O and related entries, then tries the given password as
 * user password and, failing that, as owner password. Key sizes other than 256 use MD5 and the RC4
 * routines here, while 256-bit checks use SHA-256 and, for revision 6, the iterated hash in
 * ComputeStrongHash. The stateRC4 table and the security digest are shared instance state, so
 * calls on one instance must not interleave.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// PDF standard password based encryption algorithm. 
    /// </summary>
    /// <remarks>
    /// The standard security handler implements password based encryption. The user password (if one exist) is
    /// used to give the user the ability to open, view and perform operations on the document that are permitted by the owner.  
    /// </remarks>
    public abstract class PdfStandardSecurityHandler : PdfSecurityHandler
    {        
        /// <summary>
        /// When false, ComputeFileKey appends four 0xFF bytes to the hashed key material, so the
        /// resulting file key differs from the one used with metadata encrypted.
        /// </summary>
        private bool _encryptMetadata;

        private string _userPassword;
        private string _ownerPassword;
        private int _keySize;

        /// <summary>
        /// Permission bits held as a 64-bit value; only its low 32 bits are hashed into the file
        /// key and written to /P. The constructor's 0xFFFFFFFC leaves bits 0 and 1 clear and every
        /// higher bit set, so each Enable property starts out true.
        /// </summary>
        private long _documentPermissionFlags;
        private int _revision;
        private bool _hasEncrypMetadata;
        /// <summary>
        /// Document identifier bytes, hashed into the file key and, for 128-bit or revision 3 keys,
        /// into the /U value; when null they are left out of both hashes.
        /// </summary>
        private byte[] _uid;
        /// <summary>
        /// The file key is 16 bytes for 128-bit keys and 5 otherwise, while _fileKeyBytesToUse is
        /// how many digest bytes GetObjectEncryptionKey keeps: 16 for 128-bit, 10 otherwise.
        /// </summary>
        private byte[] _fileKeyBytes;
        private int _fileKeyBytesToUse;

        /// <summary>
        /// MD5 digest shared by the key routines; ComputeKeys and IsOwnerPasswordValid replace it
        /// with a fresh instance before use.
        /// </summary>
        internal Md5Digest security;

        /// <summary>
        /// Fixed 32-byte table used to fill short or absent passwords up to 32 bytes and as hash
        /// and RC4 input for the /U value. Any change to it alters every derived key, so files
        /// written before would no longer validate.
        /// </summary>
        byte[] _pad = { 
                          0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 
                          0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 
                          0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 
                          0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

        /// <summary>
        /// Encoded bytes of the user password, or null for none. IsOwnerPasswordValid overwrites it
        /// with a recovered 32-byte padded password, after which it no longer matches UserPassword.
        /// </summary>
        private byte[] _userPasswordBuf;

        /// <summary>
        /// RC4 permutation: SetupRC4 fills it and EncryptRC4 advances it, and each EncryptRC4 call
        /// in this class comes right after a SetupRC4 with its key.
        /// </summary>
        protected byte[] stateRC4 = new byte[256];

        /// <summary>
        /// ownerKey and userKey hold the 32-byte /O and /U values; CreateEncryptDictionary writes
        /// them and the MD5 user check compares /U against userKey.
        /// </summary>
        protected byte[] ownerKey = new byte[32];
        /// <summary>
        /// The padded buffers hold each password cut or filled to exactly 32 bytes by
        /// PreparePaddedPasswords.
        /// </summary>
        private byte[] _paddedOwnerPassword = new byte[32];
        protected byte[] userKey = new byte[32];
        private byte[] _paddedUserPassword = new byte[32];


        /// <summary>
        /// Constructor.
        /// </summary>
        public PdfStandardSecurityHandler()
        {
            // Defaults are no passwords, a 128-bit key and encrypted metadata; with no passwords
            // PreparePaddedPasswords uses the pad table for both padded passwords.
            _documentPermissionFlags = 0xFFFFFFFC;
            _ownerPassword = null;
            _keySize = 128;
            _userPassword = null;
            _encryptMetadata = true;
        }      

        /// <summary>
        /// Indicates whether to encrypt xmp metadata or leave it in plain 
        /// text.
        /// </summary>
        /// <remarks>If true then xmp metadata will be encrypted.</remarks>
        public bool EncryptMetadata
        {
            get { return _encryptMetadata; }
            set
            {
                _encryptMetadata = value;
                // Turning metadata encryption on lifts a 40-bit key to 128 bits, and turning it
                // off leaves the size as is. The check reads the current size, so setting KeySize
                // to 40 afterwards still yields 40.
                if (_encryptMetadata && _keySize == 40)
                {
                    _keySize = 128;
                }
            }
        }        

        /// <summary>
        /// User password.
        /// </summary>
        /// <remarks>
        /// If a user password is set then the user will have to provide a password in order to open the file. The limited 
        /// access allowed to the user can be controled through various flags.
        /// </remarks>
        public string UserPassword
        {
            get { return _userPassword; }
            set
            {
                _userPassword = value;
                // Encoded at once, so the buffer follows each assignment; null clears it and
                // PreparePaddedPasswords then uses the whole pad table, and an empty string gives
                // an empty buffer with the same padded result.
                _userPasswordBuf = (_userPassword != null) ? WinAnsiEncoding.Instance.Encode(_userPassword) : null;
            }
        }

        /// <summary>
        /// Owner password.
        /// </summary>
        /// <remarks>
        /// Password that when set gives the owner the ability to open the PDF file with all permissions 
        /// granted regardless of how other permissions were set. If not set the file will be opened with the
        /// user permissions.
        /// </remarks>
        public string OwnerPassword
        {
            get { return _ownerPassword; }
            // Kept as a string and encoded only in PreparePaddedPasswords; null and an empty
            // string both yield the plain pad table as the padded owner password.
            set { _ownerPassword = value; }
        }

        /// <summary>
        /// Encryption key size in bits.
        /// </summary>
        public virtual int KeySize
        {
            get { return _keySize; }
            // The MD5 routines test for exactly 128, so any other size takes their 5-byte key
            // paths; 256 switches the password checks to the SHA-based branch.
            set { _keySize = value; }
        }

        /// <summary>
        /// Indicates whether print operation is permitted. Emum entry /P in the encryption dictionary.
        /// </summary>
        public bool EnablePrint
        {
            // Bit value 4. Example: from 0xFFFFFFFC, setting this false gives 0xFFFFFFF8 and
            // setting it true again restores 0xFFFFFFFC; every Enable property below sets or
            // clears its own bit the same way.
            get { return (_documentPermissionFlags & 4L) == 4L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 4L;
                }
                else
                {
                    _documentPermissionFlags &= ~4L;
                }
            }
        }

        /// <summary>
        /// Flag indicates if user is granted high resolution printing. Works in conjunction with <c>EnablePrint</c> flag. Emum entry /P bit 12 in the encryption dictionary.
        /// </summary>
        /// <remarks>If true and <c>EnablePrint</c> is also true then high resolution printing will be allowed. If <c>EnablePrint</c> is false then this value will
        /// be ingored.</remarks>
        public bool HighQualityPrint
        {
            // Bit value 2048 (1 << 11); the getter reports this bit alone and does not combine it
            // with EnablePrint.
            get { return (_documentPermissionFlags & 2048L) == 2048L ? true : false; }
                set
                {
                    if (value == true)
                    {
                        _documentPermissionFlags |= 2048L;
                    }
                    else
                    {
                        _documentPermissionFlags &= ~2048L;
                    }
                }
            }

        /// <summary>
        /// Indicates whether the contents of the document can be changed. Enum entry /P in the encryption dictionary.
        /// </summary>
        public bool EnableDocumentChange
        {
            // Bit value 8, independent of the assembly and form bits.
            get { return (_documentPermissionFlags & 8L) == 8L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 8L;
                }
                else
                {
                    _documentPermissionFlags &= ~8L;
                }
            }
        }
        
        /// <summary>
        /// Indicates whether annotations and form fields can be added or edited. Enum entry /P in the encryption dictionary.
        /// </summary>
        public bool EnableAnnotationsAndFieldsEdit
        {
            // Bit value 32.
            get { return (_documentPermissionFlags & 32L) == 32L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 32L;
                }
                else
                {
                    _documentPermissionFlags &= ~32L;
                }
            }
        }

        /// <summary>
        /// Flag indicates if user can fill existing forms. Emum entry /P bit 9 in the encryption dictionary.
        /// </summary>
        public bool EnableFormsFill
        {
            // Bit value 256.
            get { return (_documentPermissionFlags & 256L) == 256L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 256L;
                }
                else
                {
                    _documentPermissionFlags &= ~256L;
                }
            }
        }

        /// <summary>
        /// Flag indicates if user can assemble pages in the document. Emum entry /P bit 11 in the encryption dictionary.
        /// </summary>
        /// <remarks>If true then user can insert, rotate or delete pages and can create bookmark and thumbnail images.
        /// </remarks>
        public bool EnableDocumentAssembly
        {
            // Bit value 1024.
            get { return (_documentPermissionFlags & 1024L) == 1024L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 1024L;
                }
                else
                {
                    _documentPermissionFlags &= ~1024L;
                }
            }
        }

        /// <summary>
        /// Indicates whether contents of the document can be extracted. Enum entry /P in the encryption dictionary.
        /// </summary>
        public bool EnableContentExtraction
        {
            // Bit value 16; the accessibility bit below is separate and not changed by this one.
            get { return (_documentPermissionFlags & 16L) == 16L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 16L;
                }
                else
                {
                    _documentPermissionFlags &= ~16L;
                }
            }
        }

        /// <summary>
        /// Flag indicates if user can extract text and graphics in support of accessibility to user with disabilities or for other purposes. Emum entry /P bit 10 in the encryption dictionary.
        /// </summary>
        public bool EnableContentExtractionForAccessibility
        {
            // Bit value 512.
            get { return (_documentPermissionFlags & 512L) == 512L ? true : false; }
            set
            {
                if (value == true)
                {
                    _documentPermissionFlags |= 512L;
                }
                else
                {
                    _documentPermissionFlags &= ~512L;
                }
            }
        }


        /// <summary>
        /// Value of /R; revision 3 forces the iterated MD5 and RC4 steps even when the key is not
        /// 128 bits, and revision 6 selects ComputeStrongHash in the 256-bit checks.
        /// </summary>
        internal int Revision
        {
            get { return _revision; }
            set { _revision = value; }
        }

        internal bool HasFileEncryptMetadata
        {
            get { return _hasEncrypMetadata; }
            set { _hasEncrypMetadata = value; }
        }

        /// <summary>
        /// Set straight from /P when reading, bypassing the individual flag properties.
        /// </summary>
        internal long DocumentPermissionFlags
        {
            get { return _documentPermissionFlags; }
            set { _documentPermissionFlags = value; }
        }

        internal byte[] UID
        {
            get { return _uid; }
            set { _uid = value; }
        }

        /// <summary>
        /// No /O bytes are passed, so the owner key is derived from the passwords, ready for
        /// CreateEncryptDictionary.
        /// </summary>
        internal override void InitializeEncryption()
        {
            ComputeKeys(null);
        }

        /// <summary>
        /// Runs the MD5 key chain in a fixed order: padded passwords, then ownerKey, then the file
        /// key, which hashes ownerKey, then userKey, which is encrypted with the file key. Passing
        /// /O bytes copies them in instead of deriving them, which is how reading reproduces the
        /// file key; reordering the steps would hash or encrypt stale buffers.
        /// </summary>
        internal virtual void ComputeKeys(byte[] ownerEntry)
        {
            security = new Md5Digest();
            PreparePaddedPasswords();
            ComputeOwnerKey(ownerEntry);
            ComputeFileKey();
            ComputeUserKey();
            if (_keySize == 128)
            {
                // With a 5-byte file key, MD5 over 5 + 5 bytes still gives a 16-byte digest, of
                // which 10 are kept per object.
                _fileKeyBytesToUse = 16;
            }
            else
            {
                _fileKeyBytesToUse = 10;
            }
        }

        /// <summary>
        /// Fills both padded buffers with exactly 32 bytes: password bytes first, cut at 32, then
        /// leading pad table bytes for the rest. Example: a 5-byte password gives those 5 bytes
        /// followed by pad bytes 0 to 26.
        /// </summary>
        private void PreparePaddedPasswords()
        {
            if (_userPasswordBuf == null)
            {
                System.Buffer.BlockCopy(_pad, 0, _paddedUserPassword, 0, 32);
            }
            else
            {
                System.Buffer.BlockCopy(_userPasswordBuf, 0, _paddedUserPassword, 0, Math.Min(_userPasswordBuf.Length, 32));
                if (_userPasswordBuf.Length < 32)
                {
                    System.Buffer.BlockCopy(_pad, 0, _paddedUserPassword, _userPassword.Length, 32 - _userPasswordBuf.Length);
                }
            }         
            // The owner password is encoded on each call rather than cached, so a change to
            // OwnerPassword takes effect at the next ComputeKeys.
            byte[] tempKey = (_ownerPassword != null) ? WinAnsiEncoding.Instance.Encode(_ownerPassword) : null;
            if (tempKey == null || tempKey.Length == 0)
            {
                System.Buffer.BlockCopy(_pad, 0, _paddedOwnerPassword, 0, 32);
            }
            else
            {
                System.Buffer.BlockCopy(tempKey, 0, _paddedOwnerPassword, 0, Math.Min(tempKey.Length, 32));
                if (_ownerPassword.Length < 32)
                {
                    System.Buffer.BlockCopy(_pad, 0, _paddedOwnerPassword, _ownerPassword.Length, 32 - _ownerPassword.Length);
                }
            }
        }

        /// <summary>
        /// Hashes the padded user password (32 bytes), ownerKey (32), the low four permission bytes
        /// low-order first, the document id and, when metadata stays clear, four 0xFF bytes.
        /// Example: 0xFFFFFFFC contributes FC FF FF FF, and with a 16-byte id and encrypted
        /// metadata the MD5 input is 84 bytes.
        /// </summary>
        private void ComputeFileKey()
        {
            _fileKeyBytes = new byte[(_keySize == 128 ? 16 : 5)];

            MemoryStream mem = new MemoryStream();
            mem.Write(_paddedUserPassword, 0, _paddedUserPassword.Length);

            mem.Write(ownerKey, 0, ownerKey.Length);

            long permissions = DocumentPermissionFlags;
            byte[] p = { (byte)permissions, (byte)(permissions >> 8), (byte)(permissions >> 16), (byte)(permissions >> 24) };
            mem.Write(p, 0, 4);
            if (_uid != null)
            {
                mem.Write(_uid, 0, _uid.Length);
            }
            if (!_encryptMetadata)
            {
                mem.WriteByte(0xFF);
                mem.WriteByte(0xFF);
                mem.WriteByte(0xFF);
                mem.WriteByte(0xFF);
            }

            byte[] digest = security.ComputeHash(mem.ToArray());
            Buffer.BlockCopy(digest, 0, _fileKeyBytes, 0, _fileKeyBytes.Length);
            // For 128-bit keys or revision 3 the key is rehashed 50 times, each round hashing only
            // the current key length and keeping that many bytes, so a 5-byte revision 3 key
            // hashes 5 bytes per round.
            if (_keySize == 128 || _revision == 3)
            {
                for (int i = 0; i < 50; i++)
                {
                    Buffer.BlockCopy(security.ComputeHash(_fileKeyBytes), 0, _fileKeyBytes, 0, _fileKeyBytes.Length);
                    security.Reset();
                }
            }
        }

        /// <summary>
        /// Without /O bytes, derives ownerKey from the MD5 of the padded owner password, cut to 16
        /// or 5 bytes and used as RC4 key over the padded user password; with /O bytes, copies
        /// their first 32 bytes instead.
        /// </summary>
        private void ComputeOwnerKey(byte[] ownerEntry)
        {
            if (ownerEntry == null)
            {
                byte[] pswdMd5 = security.ComputeHash(_paddedOwnerPassword);

                if (_keySize == 128 || _revision == 3)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        // Unlike the file key loop, each round hashes the whole 16-byte digest;
                        // the cut to key size happens afterwards.
                        pswdMd5 = security.ComputeHash(pswdMd5);
                    }
                }

                byte[] tempKey = new byte[_keySize == 128 ? 16 : 5];
                Buffer.BlockCopy(pswdMd5, 0, tempKey, 0, tempKey.Length);

                SetupRC4(tempKey, 0, tempKey.Length);
                EncryptRC4(_paddedUserPassword, 0, ownerKey.Length, ownerKey);

                // Nineteen more RC4 passes, pass i keyed by the digest bytes XORed with i (1 to
                // 19); the pass above used the digest as is. IsOwnerPasswordValid undoes them by
                // counting down from 19 to 0.
                if (_keySize == 128 || _revision == 3)
                {
                    for (int i = 1; i < 20; i++)
                    {
                        for (int j = 0; j < tempKey.Length; j++)
                        {
                            // Example: digest byte 0x5A in pass 3 gives key byte 0x59.
                            tempKey[j] = (byte)(pswdMd5[j] ^ i);
                        }

                        SetupRC4(tempKey, 0, tempKey.Length);
                        EncryptRC4(ownerKey, 0, ownerKey.Length, ownerKey);
                    }
                }
            }
            else
            {
                Buffer.BlockCopy(ownerEntry, 0, ownerKey, 0, ownerKey.Length);
            }
        }

        private void ComputeUserKey()
        {
            // For 128-bit or revision 3 keys, /U starts as the MD5 of the pad table plus the
            // document id and needs the file key, which ComputeKeys has already set.
            if (_keySize == 128 || _revision == 3)
            {
                MemoryStream mem = new MemoryStream();
                mem.Write(_pad, 0, _pad.Length);
                if (_uid != null)
                {
                    mem.Write(_uid, 0, _uid.Length);
                }
                byte[] digest = security.ComputeHash(mem.ToArray());
                Buffer.BlockCopy(digest, 0, userKey, 0, 16);

                SetupRC4(_fileKeyBytes, 0, _fileKeyBytes.Length);

                // This first pass runs over all 32 bytes, including bytes 16 to 31 left from
                // earlier use, while the 19 passes below, keyed by the file key XORed with 1 to
                // 19, cover only the first 16.
                EncryptRC4(userKey, 0, userKey.Length, userKey);

                byte[] tempKey = new byte[_fileKeyBytes.Length];

                for (int i = 1; i < 20; i++)
                {
                    for (int j = 0; j < _fileKeyBytes.Length; j++)
                    {
                        tempKey[j] = (byte)(_fileKeyBytes[j] ^ i);
                    }

                    SetupRC4(tempKey, 0, _fileKeyBytes.Length);

                    EncryptRC4(userKey, 0, 16, userKey);
                }

                // Bytes 16 to 31 become pseudo-random filler; IsUserPasswordValid compares only
                // the first 16 bytes in this mode, so the filler plays no part in validation.
                Random r = new Random();
                for (int k = 16; k < 32; k++)
                {
                    userKey[k] = (byte)r.Next(256);
                }
            }
            else
            {
                // Otherwise /U is the pad table RC4-encrypted with the file key, and all 32 bytes
                // are compared on validation.
                SetupRC4(_fileKeyBytes, 0, _fileKeyBytes.Length);
                EncryptRC4(_pad, 0, _pad.Length, userKey);
            }
        }

        /// <summary>
        /// Gets the object encryption key.
        /// </summary>
        /// <param name="objectID">Object id.</param>
        /// <param name="generationNumber">Generation number.</param>
        /// <param name="salt">Optional salt appended to the key material.</param>
        protected byte[] GetObjectEncryptionKey(int objectID, int generationNumber, byte[] salt)
        {
            // MD5 over the file key, the low three bytes of objectID, the low two bytes of the
            // generation and the optional salt; the first _fileKeyBytesToUse digest bytes are
            // returned. Example: object 0x012345, generation 0 appends 45 23 01 00 00. ComputeKeys
            // must have run so the file key, digest and count are set.
            byte[] key = new byte[5];

            key[0] = (byte)objectID; key[1] = (byte)(objectID >> 8); key[2] = (byte)(objectID >> 16);

            key[3] = (byte)generationNumber; key[4] = (byte)(generationNumber >> 8);

            MemoryStream mem = new MemoryStream();

            mem.Write(_fileKeyBytes, 0, _fileKeyBytes.Length);
            mem.Write(key, 0, key.Length);
            if (salt != null)
            {
                mem.Write(salt, 0, salt.Length);
            }

            byte[] digest = security.ComputeHash(mem.ToArray());
            byte[] fileKey = new byte[_fileKeyBytesToUse];
            Buffer.BlockCopy(digest, 0, fileKey, 0, _fileKeyBytesToUse);
            return fileKey;
        }

        /// <summary>
        /// Initialize rc4 algorithm.
        /// </summary>
        /// <param name="key">Encryption key.</param>
        /// <param name="offset">Offset in the key.</param>
        /// <param name="length">Last key byte to be used.</param>
        protected void SetupRC4(byte[] key, int offset, int length)
        {
            // Resets the state to the identity permutation, then mixes in the key bytes from
            // offset onward, where length is a byte count cycled through; with a 5-byte key each
            // byte is used about 51 times.
            byte tmp;
            int n1 = 0, x2 = 0;

            for (int i = 0; i < 256; i++)
            {
                stateRC4[i] = (byte)i;
            }

            for (int i = 0; i < 256; i++)
            {
                x2 = (key[n1 + offset] + stateRC4[i] + x2) & 0xff;

                tmp = stateRC4[i]; stateRC4[i] = stateRC4[x2]; stateRC4[x2] = tmp;

                // A zero length throws DivideByZeroException at this modulo.
                n1 = (n1 + 1) % length;
            }
        }

        /// <summary>
        /// Encrypt using rc4 algorithm
        /// </summary>
        /// <param name="dataIn">Input data.</param>
        /// <param name="offset">Offset in the input data.</param>
        /// <param name="length">Last data byte to be processed.</param>
        /// <param name="dataOut">Output data.</param>
        protected void EncryptRC4(byte[] dataIn, int offset, int length, byte[] dataOut)
        {
            // length is a byte count and becomes the end index here. Output always starts at
            // dataOut[0]: offset 4 and length 8 read dataIn[4..11] into dataOut[0..7]. With offset
            // 0 the same array may be input and output, since each byte is read before its slot is
            // written.
            length += offset;

            byte tmp;
            // The counters start at zero on every call while the state carries over, so without a
            // fresh SetupRC4 a second call would continue with a different keystream.
            int x = 0, x1 = 0;

            for (int i = offset; i < length; i++)
            {
                x = (x + 1) & 0xff;

                x1 = (stateRC4[x] + x1) & 0xff;

                tmp = stateRC4[x]; stateRC4[x] = stateRC4[x1]; stateRC4[x1] = tmp;

                dataOut[i - offset] = (byte)(dataIn[i] ^ (stateRC4[(stateRC4[x] + stateRC4[x1]) & 0xff]));
            }
        }

        /// <summary>
        /// Checks the stored user password against /U: the 256-bit branch compares a SHA-based
        /// hash, the others rerun the MD5 chain and compare userKey.
        /// </summary>
        internal bool IsUserPasswordValid(byte[] userEntry, byte[] ownerEntry)
        {
            bool hasValidPassword = true;
            if (_keySize == 256)
            {
                byte[] validationSalt = new byte[8];
                byte[] keySalt = new byte[8];
                // In 256-bit mode /U holds a 32-byte hash, an 8-byte validation salt at 32 and an
                // 8-byte key salt at 40; ReadEncryptDictionary has already required 48 bytes.
                Buffer.BlockCopy(userEntry, 32, validationSalt, 0, 8);
                Buffer.BlockCopy(userEntry, 40, keySalt, 0, 8);
                // Null counts as the empty password; after SaslPrep and UTF-8 encoding only the
                // first 127 bytes count. Example: a 200-byte password hashes bytes 0 to 126 plus
                // the 8-byte salt, 135 bytes in all.
                string curPassword = _userPassword ?? "";
                curPassword = SaslPrep.Prepare(curPassword);
                byte[] passwordBytes = UTF8Encoding.UTF8.GetBytes(curPassword);
                int length = passwordBytes.Length > 0x7F ? 0x7F : passwordBytes.Length;

                byte[] toHash = new byte[length + 8];
                Buffer.BlockCopy(passwordBytes, 0, toHash, 0, length);
                Buffer.BlockCopy(validationSalt, 0, toHash, length, 8);
                Sha256Digest sha256 = new Sha256Digest();
                byte[] hash = sha256.ComputeHash(toHash);

                // Revision 5 compares the single SHA-256 result; revision 6 passes it to
                // ComputeStrongHash with the truncated password and no /U bytes.
                if (_revision == 6)
                {
                    if (length < passwordBytes.Length)
                    {
                        byte[] newPasswordBytes = new byte[length];
                        System.Buffer.BlockCopy(passwordBytes, 0, newPasswordBytes, 0, length);
                        passwordBytes = newPasswordBytes;
                    }
                    hash = ComputeStrongHash(passwordBytes, hash, null);
                }

                for (int i = 0; i < 32; i++)
                {
                    if (userEntry[i] != hash[i])
                    {
                        hasValidPassword = false;
                        break;
                    }
                }
            }
            else
            {
                // Uses the file's /O bytes as ownerKey, or derives them when /O is null, so the
                // recomputed file key and userKey depend on the user password, permissions and id.
                ComputeKeys(ownerEntry);
                // Only 16 bytes are comparable for 128-bit or revision 3 keys because the rest of
                // userKey is random filler.
                int keyLen = _keySize == 128 || _revision == 3 ? 16 : 32;
                for (int i = 0; i < keyLen; i++)
                {
                    if (userEntry[i] != userKey[i])
                    {
                        hasValidPassword = false;
                        break;
                    }
                }
            }

            return hasValidPassword;
        }

        /// <summary>
        /// Checks the stored owner password against /O, returning false at once when /O is absent.
        /// </summary>
        internal bool IsOwnerPasswordValid(byte[] userEntry, byte[] ownerEntry)
        {
            if (ownerEntry == null)
            {
                return false;
            }

            if (_keySize == 256)
            {
                byte[] validationSalt = new byte[8];
                byte[] keySalt = new byte[8];
                Buffer.BlockCopy(ownerEntry, 32, validationSalt, 0, 8);
                Buffer.BlockCopy(ownerEntry, 40, keySalt, 0, 8);                

                string curPassword = _ownerPassword ?? "";
                curPassword = SaslPrep.Prepare(curPassword);
                byte[] passwordBytes = UTF8Encoding.UTF8.GetBytes(curPassword);
                int length = passwordBytes.Length > 0x7F ? 0x7F : passwordBytes.Length;

                // The owner hash input is the password (at most 127 bytes), the /O validation salt
                // and the first 48 bytes of /U; for revision 6 /U is also cut to 48 bytes before
                // ComputeStrongHash.
                byte[] toHash = new byte[length + 8 + 48];
                Buffer.BlockCopy(passwordBytes, 0, toHash, 0, length);
                Buffer.BlockCopy(validationSalt, 0, toHash, length, 8);
                Buffer.BlockCopy(userEntry, 0, toHash, length + 8, 48);
                Sha256Digest sha256 = new Sha256Digest();
                byte[] hash = sha256.ComputeHash(toHash);

                if (_revision == 6)
                {
                    if (userEntry.Length > 48)
                    {
                        byte[] newU = new byte[48];
                        System.Buffer.BlockCopy(userEntry, 0, newU, 0, 48);
                        userEntry = newU;
                    }

                    if (length < passwordBytes.Length)
                    {
                        byte[] newPasswordBytes = new byte[length];
                        System.Buffer.BlockCopy(passwordBytes, 0, newPasswordBytes, 0, length);
                        passwordBytes = newPasswordBytes;
                    }
                    hash = ComputeStrongHash(passwordBytes, hash, userEntry);
                }

                bool hasValidPassword = true;
                for (int i = 0; i < 32; i++)
                {
                    if (ownerEntry[i] != hash[i])
                    {
                        hasValidPassword = false;
                        break;
                    }
                }

                return hasValidPassword;
            }

            // For the MD5 revisions the owner password decrypts /O to recover the padded user
            // password, which is then checked as if it had been entered as user password.
            security = new Md5Digest();
            PreparePaddedPasswords();

            byte[] digest = security.ComputeHash(_paddedOwnerPassword);

            if (_keySize == 128 || _revision == 3)
            {
                for (int i = 0; i < 50; i++)
                {
                    digest = security.ComputeHash(digest);
                }
            }

            byte[] ownerKeyBytes = new byte[(_keySize == 128 ? 16 : 5)];
            Buffer.BlockCopy(digest, 0, ownerKeyBytes, 0, ownerKeyBytes.Length);

            byte[] decryptedKey = new byte[32];

            // 40-bit keys outside revision 3 used a single RC4 pass, and since RC4 decrypts by
            // encrypting again, one pass here recovers the value.
            if (_keySize == 40 && _revision != 3)
            {
                SetupRC4(ownerKeyBytes, 0, ownerKeyBytes.Length);
                EncryptRC4(ownerEntry, 0, decryptedKey.Length, decryptedKey);
            }
            else
            {
                Buffer.BlockCopy(ownerEntry, 0, decryptedKey, 0, decryptedKey.Length);

                // Reverses ComputeOwnerKey's 20 passes, last first: j runs from 19 down to 0, each
                // pass keyed by the digest XOR j, so j = 0 uses the digest itself.
                for (int j = 19; j >= 0; j--)
                {
                    for (int k = 0; k < ownerKeyBytes.Length; k++)
                    {
                        ownerKeyBytes[k] = (byte)(digest[k] ^ j);
                    }

                    SetupRC4(ownerKeyBytes, 0, ownerKeyBytes.Length);
                    EncryptRC4(decryptedKey, 0, decryptedKey.Length, decryptedKey);
                }
            }          
            // This replaces the buffer set by UserPassword, so IsUserPasswordValid below tests the
            // decrypted value and not the typed password.
            _userPasswordBuf = decryptedKey;
            // The recovered buffer is already 32 bytes, so PreparePaddedPasswords copies it
            // without adding pad bytes.
            return IsUserPasswordValid(userEntry, ownerEntry);
        }

        //Algorithm defined in extension 3 of ISO 32000-1:2008. 
        protected byte[] ComputeStrongHash(byte[] password, byte[] k, byte[] u)
        {
            // k starts as a 32-byte SHA-256 value. Each round builds 64 copies of password + k +
            // u, encrypts them with CbcBlockCipher keyed by k[0..15] with k[16..31] as initial
            // vector, and rehashes the output with SHA-256, -384 or -512 chosen from it; the
            // result is cut to 32 bytes.
            Sha256Digest hash256 = new Sha256Digest();
            Sha512FamilyDigest hash384 = new Sha512FamilyDigest(384);
            Sha512FamilyDigest hash512 = new Sha512FamilyDigest(512);
            MessageDigest[] tempHash = { hash256, hash384, hash512 };

            // 64 KB fits the largest input: 64 × (127 + 64 + 48) = 15296 bytes.
            byte[] input = new byte[64 * 1024];
            byte[] AES_CBCIV = new byte[16];
            byte[] AES_K = new byte[16];
            int inputCount = 0;
            int dataLength = 1;
            int round = 0;
            byte[] e = new byte[64 * 1024];
            // At least 64 rounds run; after that the loop goes on while the last encrypted byte
            // exceeds round - 32. Example: after round 64 a last byte of 40 continues the loop
            // since 32 < 40, while a last byte of 20 ends it.
            while (round < 64 || round - 32 < e[dataLength - 1])
            {
                inputCount = 0;
                for (int j = 0; j < 64; j++)
                {
                    System.Buffer.BlockCopy(password, 0, input, inputCount, password.Length);
                    inputCount += password.Length;
                    System.Buffer.BlockCopy(k, 0, input, inputCount, k.Length);
                    inputCount += k.Length;
                    if (u != null)
                    {
                        System.Buffer.BlockCopy(u, 0, input, inputCount, u.Length);
                        inputCount += u.Length;
                    }
                }

                // dataLength is 64 times the per-copy length, hence always a multiple of 16, so
                // the block loop below covers whole blocks.
                dataLength = inputCount;
                System.Buffer.BlockCopy(k, 0, AES_K, 0, 16);
                System.Buffer.BlockCopy(k, 16, AES_CBCIV, 0, 16);
                CbcBlockCipher aes = new CbcBlockCipher();
                aes.Init(true, AES_CBCIV, AES_K);
                inputCount = 0;
                while (inputCount < dataLength)
                {
                    aes.ProcessBlock(input, inputCount, e, inputCount);
                    inputCount += 16;
                }

                // The first 16 bytes summed modulo 3 pick the next digest: 0 gives SHA-256, 1
                // SHA-384 and 2 SHA-512, so k becomes 32, 48 or 64 bytes for the next round.
                int chars = 0;
                for (int j = 0; j < 16; j++)
                {
                    chars += e[j] % 3;
                    chars %= 3;
                }

                k = tempHash[chars].ComputeHash(e, 0, dataLength);
                round++;
            }

            // SHA-384 and SHA-512 results are longer than 32 bytes; only the first 32 are kept so
            // they compare with the 32-byte hash fields.
            if (k.Length > 32)
            {
                byte[] newHash = new byte[32];
                System.Buffer.BlockCopy(k, 0, newHash, 0, 32);
                k = newHash;
            }

            return k;

        }

        internal override byte[] Encrypt(byte[] buffer, int offset, int count)
        {
            return buffer;
        }

        internal override byte[] Decrypt(byte[] buffer, int offset, int count)
        {
            return buffer;
        }

        internal override PdfCosDictionaryContainer CreateEncryptDictionary()
        {
            // Writes /Filter, /Length, /O, /U and /P from the current fields, so ComputeKeys must
            // have run first or /O and /U stay zero-filled.
            PdfCosDictionary encryptDictionary = new PdfCosDictionary();
            encryptDictionary["/Filter"] = new PdfCosName("/Standard");
            encryptDictionary["/Length"] = new PdfCosNumber(_keySize);
            encryptDictionary["/O"] = new PdfCosString(ownerKey);
            encryptDictionary["/U"] = new PdfCosString(userKey);
            // The int cast keeps the low 32 bits, so 0xFFFFFFFC is written as -4.
            encryptDictionary["/P"] = new PdfCosNumber((int)DocumentPermissionFlags);

            PdfCosDictionaryContainer securityDictionary = new PdfCosDictionaryContainer(encryptDictionary);
            return securityDictionary;
        }

        internal static PdfSecurityHandler CreateWithPassword(Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer encryptionDictionary, byte[] documentId, string password)
        {
            // With no encryption dictionary the file is opened with a NullSecurityHandler and no
            // password check.
            if (encryptionDictionary == null)
            {
                return new NullSecurityHandler();
            }
            byte[] userEntry;
            byte[] ownerEntry;
            byte[] userEncryptionKey;
            byte[] ownerEncryptionKey;
            byte[] permissionsEntry;

            PdfStandardSecurityHandler ssh = ReadEncryptDictionary(encryptionDictionary, documentId, password,
                out userEntry, out ownerEntry, out userEncryptionKey, out ownerEncryptionKey, out permissionsEntry);

            // The owner check runs only after the user check fails, and it replaces the user
            // password buffer, so this order matters; a PdfInvalidPasswordException follows if
            // neither matches.
            bool validUserPassword = ssh.IsUserPasswordValid(userEntry, ownerEntry);

            if (!validUserPassword)
            {
                bool validOwnerPassword = ssh.IsOwnerPasswordValid(userEntry, ownerEntry);
                if (!validOwnerPassword)
                {
                    throw new PdfInvalidPasswordException("Can not decrypt pdf file. Invalid password.");
                }
            }

            // For 256-bit keys the subclass computes the file key from the /U, /UE, /O, /OE and
            // /Perms entries, told by validUserPassword whether the user or the owner password
            // matched.
            if (ssh.KeySize == 256)
            {
                (ssh as PdfAesSecurityHandler).ComputeFileEncryptionKey(validUserPassword, userEntry, userEncryptionKey, ownerEntry, ownerEncryptionKey, permissionsEntry);
            }

            return ssh;
        }

        internal static PdfStandardSecurityHandler ReadEncryptDictionary(Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer encryptionDictionary, byte[] documentId,
            string password, out byte[] userEntry, out byte[] ownerEntry, out byte[] userEncryptionKey,
            out byte[] ownerEncryptionKey, out byte[] permissionsEntry)
        {
            // Builds a handler from a parsed dictionary and stores the same password as both user
            // and owner password, so either check can use it.
            string encFilter = encryptionDictionary.GetKeyValueAsString("/Filter", "");

            if (encFilter != "/Standard")
            {
                throw new PdfEncryptionException("Unknown encryption filter.");
            }

            int encVersion = encryptionDictionary.GetKeyValueAsInteger("/V", -1);
            int encRevision = encryptionDictionary.GetKeyValueAsInteger("/R", -1);

            // Accepted /V and /R pairs are 1/2, 1/3, 2/2, 2/3, 4/4, 5/5 and 5/6; a missing key
            // reads as -1 and is rejected.
            if (!(encVersion == 1 && encRevision == 2) &&
                !(encVersion == 1 && encRevision == 3) &&
                !(encVersion == 2 && encRevision == 3) &&
                !(encVersion == 2 && encRevision == 2) &&
                !(encVersion == 5 && encRevision == 5) &&
                !(encVersion == 5 && encRevision == 6) &&
                !(encVersion == 4 && encRevision == 4)
                )
            {
                throw new PdfEncryptionException("Unknown encryption algorithm.");
            }

            // A missing /P reads as -1, which sets all 32 permission bits.
            long permissions = (long)encryptionDictionary.GetKeyValueAsNumber("/P", -1);
            int length = encryptionDictionary.GetKeyValueAsInteger("/Length", -1);

            userEntry = encryptionDictionary.GetKeyValueAsBytes("/U", null);
            if (userEntry == null)
            {
                throw new PdfEncryptionException("/U key is mising.");
            }

            // /O may be absent; its length is checked below only when present, and the owner check
            // returns false without it.
            ownerEntry = encryptionDictionary.GetKeyValueAsBytes("/O", null);

            userEncryptionKey = encryptionDictionary.GetKeyValueAsBytes("/UE", null);
            ownerEncryptionKey = encryptionDictionary.GetKeyValueAsBytes("/OE", null);
            permissionsEntry = encryptionDictionary.GetKeyValueAsBytes("/Perms", null);

            PdfStandardSecurityHandler ssh = null;

            // For /V 4 and 5 the handler type follows the /CFM of the crypt filter named by /StmF:
            // /AESV2 or /AESV3 picks the AES handler, anything else the RC4 handler; a missing /CF
            // or filter entry throws.
            if ((encVersion == 4 && encRevision == 4) ||
                (encVersion == 5 && encRevision == 6) ||
                (encVersion == 5 && encRevision == 5))
            {
                string stgCryptFilterName = encryptionDictionary.GetKeyValueAsString("/StmF", "");
                PdfCosDictionary cryptFilters = encryptionDictionary[PdfNames.CF] as PdfCosDictionary;
                if (cryptFilters != null)
                {
                    PdfCosDictionary stgCryptFilter =
                        cryptFilters[stgCryptFilterName] as PdfCosDictionary;
                    if (stgCryptFilter != null)
                    {
                        string cfm = stgCryptFilter.GetKeyValueAsString("/CFM", "");
                        if (cfm == "/AESV2" || cfm == "/AESV3")
                        {
                            ssh = new PdfAesSecurityHandler();

                            if (encRevision == 6)
                            {
                                (ssh as PdfAesSecurityHandler).UseEnhancedPasswordValidation = true;
                            }
                        }
                        else
                        {
                            ssh = new PdfRc4SecurityHandler();
                        }
                    }
                }
                if (ssh == null)
                {
                    throw new PdfEncryptionException("Crypt filter is missing.");
                }
                // Set before KeySize below, while the size is still the constructor's 128, so the
                // setter's 40-to-128 step cannot apply here; a missing entry means true.
                ssh.EncryptMetadata = encryptionDictionary.GetKeyValueAsBool("/EncryptMetadata", true);
            }
            else
            {
                ssh = new PdfRc4SecurityHandler();
            }

            ssh.DocumentPermissionFlags = permissions;
            ssh.Revision = encRevision;
            ssh.UserPassword = password;
            ssh.OwnerPassword = password;
            ssh.UID = documentId;

            // /V 1 always means 40 bits; otherwise /Length is taken as is, -1 when missing.
            if (encVersion == 1)
            {
                ssh.KeySize = 40;
            }
            else
            {
                ssh.KeySize = length;
            }

            // 256-bit entries need 48 bytes (hash plus two 8-byte salts), the others 32.
            int entryLength = ssh.KeySize == 256 ? 48 : 32;
            if (userEntry.Length < entryLength)
            {
                throw new PdfEncryptionException("/U key is invalid.");
            }
            if (ownerEntry != null && ownerEntry.Length < entryLength)
            {
                throw new PdfEncryptionException("/O key is invalid.");
            }

            return ssh;
        }
    }
}
