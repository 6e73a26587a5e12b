using System;

namespace Mivoza.Pdf.Pcl
{

    /// <summary>
    /// CBC chaining over the block engine: buf keeps the initial vector, mac the running chaining
    /// block, and K1 a saved ciphertext block during decryption.
    /// </summary>
    internal class IconQueue
    {
        private byte[] buf;
        private byte[] mac;
        private byte[] K1;
        private int blocksize;
        private EditorFactory cfb;
        private bool forEncryption;

        public IconQueue()
        {
            cfb = new EditorFactory();

            blocksize = cfb.JoinQueue();

            buf = new byte[blocksize];
            mac = new byte[blocksize];
            K1 = new byte[blocksize];
        }

        public EditorFactory SearchPath()
        {
            return cfb;
        }

        public void ListDeployment(bool forEncryption, byte[] parameters, byte[] parameters0)
        {
            this.forEncryption = forEncryption;
            // The whole vector is copied. One longer than the block size throws; a shorter one
            // leaves the tail of buf as it was before.
            Array.Copy(parameters, 0, buf, 0, parameters.Length);
            // Runs after the copy so the chaining block starts from the new vector.
            BuildEditor();
            cfb.CheckPage(forEncryption, parameters0);
        }

        public bool ProcessProject
        {
            get
            {
                return false;
            }
        }

        public int CloneReference()
        {
            return cfb.JoinQueue();
        }

        public int EnableXmlFile(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (!this.forEncryption)
            {

                return GeneratePartition(input, inOff, output, outOff);

            }
            else
            {
                return RebuildToolbox(input, inOff, output, outOff);
            }
        }

        public void BuildEditor()
        {
            Array.Copy(buf, 0, mac, 0, buf.Length);
            cfb.CloseDatabase();
        }

        private int RebuildToolbox(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (inOff + this.blocksize > input.Length)
            {
                throw new ArgumentException("input buffer too short");
            }

            for (int i = 0; i < this.blocksize; i++)
            {
                // Plaintext is XORed into the previous ciphertext before encryption. The
                // ciphertext written out then becomes the next chaining block.
                this.mac[i] ^= input[inOff + i];
            }
            int numBytes = cfb.ConnectFunction(this.mac, 0, output, outOff);
            Array.Copy(output, outOff, this.mac, 0, this.mac.Length);

            return numBytes;
        }

        private int GeneratePartition(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (inOff + this.blocksize > input.Length)
            {
                throw new ArgumentException("input buffer too short");
            }

            // The ciphertext is saved before decrypting because callers pass the same array as
            // input and output, which would overwrite it.
            Array.Copy(input, inOff, this.K1, 0, this.blocksize);

            int numBytes = cfb.ConnectFunction(input, inOff, output, outOff);

            for (int i = 0; i < this.blocksize; i++)
            {
                output[outOff + i] ^= this.mac[i];
            }

            // swap the buffers
            byte[] tmp = this.mac;
            // The saved ciphertext becomes the next chaining block. Swapping reuses both arrays
            // instead of allocating.
            this.mac = this.K1;
            this.K1 = tmp;

            return numBytes;
        }


    }
}
