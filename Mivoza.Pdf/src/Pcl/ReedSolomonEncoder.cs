/*
 * Computes Reed–Solomon check words over a binary extension field with fieldSize elements. Each
 * Encode overload rebuilds exponent and logarithm tables from primitivePolynomial and forms the
 * generator polynomial with roots α^1 through α^errorCorrectionLength. It then divides the data by
 * the generator with a shift register and returns the remainder. The byte and short overloads
 * differ only in element type, and the three-argument overload encodes the whole array. All
 * members other than the protected constructor are static.
 */
namespace Mivoza.Pdf.Pcl
{
    internal class ReedSolomonEncoder
    {
        // Constructors


        protected ReedSolomonEncoder()
        {
        }

        private static int Multiply(int first, int second, int[] logTable, int[] expTable, int fieldSize)
        {
            // Zero has no logarithm, so it is handled before the tables are read.
            if (first == 0 || second == 0)
            {
                return 0;
            }

            // Logarithms are added modulo fieldSize - 1, the multiplicative order. With fieldSize
            // 16 and polynomial 19, 8 × 2 gives exp[3 + 1], which is 3.
            return expTable[(logTable[first] + logTable[second]) % (fieldSize - 1)];
        }

        public static byte[] Encode(byte[] data, int errorCorrectionLength, int fieldSize, int primitivePolynomial)
        {
            return Encode(data, data.Length, errorCorrectionLength, fieldSize, primitivePolynomial);
        }

        public static byte[] Encode(byte[] data, int dataLength, int errorCorrectionLength, int fieldSize, int primitivePolynomial)
        {
            int x, j, b;
            int[] logTable = new int[fieldSize];
            int[] expTable = new int[fieldSize];

            // logTable[0] holds a placeholder; Multiply never reads it, because zero operands
            // return early.
            logTable[0] = 1 - fieldSize;
            expTable[0] = 1;

            for (x = 1; x < fieldSize; x++)
            {
                expTable[x] = expTable[x - 1] * 2;

                // primitivePolynomial must include the fieldSize bit so that the XOR brings the
                // doubled value back into range: with 16 and 19, the value 16 becomes 3.
                if (expTable[x] >= fieldSize)
                {
                    expTable[x] = expTable[x] ^ primitivePolynomial;
                }

                // At x = fieldSize - 1 the power wraps back to 1, so logTable[1] ends as fieldSize
                // - 1, which the modulo in Multiply treats like 0.
                logTable[expTable[x]] = x;
            }

            int[] generator = new int[errorCorrectionLength + 1];

            generator[0] = 1;

            for (x = 1; x <= errorCorrectionLength; x++)
            {
                generator[x] = 0;
            }

            // Multiplies the generator by (x + α^x) in place, from the top coefficient down, so
            // index k holds the coefficient of x^k. After two rounds it is α^3 + (α + α^2)x + x^2,
            // with the leading 1 at index errorCorrectionLength.
            for (x = 1; x <= errorCorrectionLength; x++)
            {
                generator[x] = generator[x - 1];

                for (j = x - 1; j >= 1; j--)
                {
                    generator[j] = generator[j - 1] ^ Multiply(generator[j], expTable[x], logTable, expTable, fieldSize);
                }

                generator[0] = Multiply(generator[0], expTable[x], logTable, expTable, fieldSize);
            }

            // Check words land in indexes 0 through errorCorrectionLength - 1, highest degree
            // first. The extra last slot is never written and stays zero, which shifts a zero into
            // the register on each step.
            byte[] result = new byte[errorCorrectionLength + 1];

            for (x = 0; x < dataLength; x++)
            {
                // The feedback term is the incoming data word XORed with the leading remainder
                // word; each inner step shifts the register left by one and adds b times the
                // matching generator coefficient.
                b = result[0] ^ data[x];

                for (j = 0; j < errorCorrectionLength; j++)
                {
                    result[j] = (byte)(result[j + 1] ^ Multiply(b, generator[errorCorrectionLength - j - 1], logTable, expTable, fieldSize));
                }
            }

            return result;
        }

        public static short[] Encode(short[] data, int dataLength, int errorCorrectionLength, int fieldSize, int primitivePolynomial)
        {
            int x, j, b;
            int[] logTable = new int[fieldSize];
            int[] expTable = new int[fieldSize];

            logTable[0] = 1 - fieldSize;
            expTable[0] = 1;

            for (x = 1; x < fieldSize; x++)
            {
                expTable[x] = expTable[x - 1] * 2;

                if (expTable[x] >= fieldSize)
                {
                    expTable[x] = expTable[x] ^ primitivePolynomial;
                }

                logTable[expTable[x]] = x;
            }

            int[] generator = new int[errorCorrectionLength + 1];

            generator[0] = 1;

            for (x = 1; x <= errorCorrectionLength; x++)
            {
                generator[x] = 0;
            }

            for (x = 1; x <= errorCorrectionLength; x++)
            {
                generator[x] = generator[x - 1];

                for (j = x - 1; j >= 1; j--)
                {
                    generator[j] = generator[j - 1] ^ Multiply(generator[j], expTable[x], logTable, expTable, fieldSize);
                }

                generator[0] = Multiply(generator[0], expTable[x], logTable, expTable, fieldSize);
            }

            // The same algorithm as the byte overload, but with 16-bit words, so values from
            // fields larger than 256 elements are kept.
            short[] result = new short[errorCorrectionLength + 1];

            for (x = 0; x < dataLength; x++)
            {
                b = result[0] ^ data[x];

                for (j = 0; j < errorCorrectionLength; j++)
                {
                    result[j] = (short)(result[j + 1] ^ Multiply(b, generator[errorCorrectionLength - j - 1], logTable, expTable, fieldSize));
                }
            }

            return result;
        }
    }
}
