using System;

namespace Mivoza.Pdf.Pcl
{

    /// <summary>
    /// CBC chaining over the block engine: iv keeps the initial vector, chainBlock the running chaining
    /// block, and savedCipherBlock a saved ciphertext block during decryption.
    /// </summary>
    internal class CbcBlockCipher
    {
        private byte[] iv;
        private byte[] chainBlock;
        private byte[] savedCipherBlock;
        private int blocksize;
        private AesEngine engine;
        private bool forEncryption;

        public CbcBlockCipher()
        {
            engine = new AesEngine();

            blocksize = engine.GetBlockSize();

            iv = new byte[blocksize];
            chainBlock = new byte[blocksize];
            savedCipherBlock = new byte[blocksize];
        }

        public AesEngine GetEngine()
        {
            return engine;
        }

        public void Init(bool forEncryption, byte[] parameters, byte[] parameters0)
        {
            this.forEncryption = forEncryption;
            // The whole vector is copied. One longer than the block size throws; a shorter one
            // leaves the tail of iv as it was before.
            Array.Copy(parameters, 0, iv, 0, parameters.Length);
            // Runs after the copy so the chaining block starts from the new vector.
            Reset();
            engine.Init(forEncryption, parameters0);
        }

        public bool ProcessProject
        {
            get
            {
                return false;
            }
        }

        public int GetBlockSize()
        {
            return engine.GetBlockSize();
        }

        public int ProcessBlock(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (!this.forEncryption)
            {

                return DecryptBlock(input, inOff, output, outOff);

            }
            else
            {
                return EncryptBlock(input, inOff, output, outOff);
            }
        }

        public void Reset()
        {
            Array.Copy(iv, 0, chainBlock, 0, iv.Length);
            engine.Reset();
        }

        private int EncryptBlock(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (inOff + this.blocksize > input.Length)
            {
                throw new ArgumentException("input buffer too short");
            }

            for (int i = 0; i < this.blocksize; i++)
            {
                // Plaintext is XORed into the previous ciphertext before encryption. The
                // ciphertext written out then becomes the next chaining block.
                this.chainBlock[i] ^= input[inOff + i];
            }
            int numBytes = engine.ProcessBlock(this.chainBlock, 0, output, outOff);
            Array.Copy(output, outOff, this.chainBlock, 0, this.chainBlock.Length);

            return numBytes;
        }

        private int DecryptBlock(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (inOff + this.blocksize > input.Length)
            {
                throw new ArgumentException("input buffer too short");
            }

            // The ciphertext is saved before decrypting because callers pass the same array as
            // input and output, which would overwrite it.
            Array.Copy(input, inOff, this.savedCipherBlock, 0, this.blocksize);

            int numBytes = engine.ProcessBlock(input, inOff, output, outOff);

            for (int i = 0; i < this.blocksize; i++)
            {
                output[outOff + i] ^= this.chainBlock[i];
            }

            // swap the buffers
            byte[] tmp = this.chainBlock;
            // The saved ciphertext becomes the next chaining block. Swapping reuses both arrays
            // instead of allocating.
            this.chainBlock = this.savedCipherBlock;
            this.savedCipherBlock = tmp;

            return numBytes;
        }


    }
}
