using System.Security.Cryptography;
using System.IO;

namespace PrivaLio.TamperProof
{
    /// <summary>
    /// Holds one running SHA-1 state. Call ComputeBlock any number of times, then ComputeFinalBlock
    /// once to get the digest of all bytes fed in.
    /// </summary>
    public class EllaVanShaHashCodeProvider
    {
        SHA1CryptoServiceProvider SHA1Provider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EllaVanShaHashCodeProvider()
        {
            SHA1Provider = new SHA1CryptoServiceProvider();
        }

        /// <summary>
        /// Computes hash codes continues using SHA1 algorythm.
        /// </summary>
        /// <param name="input">Input data.</param>
        /// <param name="blockSize">Block size to compute.</param>
        /// <param name="output">Unprocessed data.</param>
        public void ComputeBlock(byte[] input, int blockSize, out byte[] output)
        {
            // blockSize must be positive. With zero, TransformBlock consumes nothing and this loop
            // never ends.
            int blockIndex = 0;
            // Compute hash code for each block
            while (input.Length - blockIndex >= blockSize)
            {
                // The output buffer is the input array at the same offset, so input keeps its
                // contents.
                blockIndex += SHA1Provider.TransformBlock(input, blockIndex, blockSize, input, blockIndex);
            }
            //Check if we did not process all bytes in input
            output = new byte[0];
            // The tail shorter than blockSize is returned so the caller can prepend it to the next
            // input. For example, 120 bytes with blockSize 50 hash two blocks and return the last
            // 20 bytes. An exact fit returns an empty array.
            if (input.Length - blockIndex > 0)
            {
                output = new byte[input.Length - blockIndex];
                int j = 0;
                for (int i = blockIndex; i < input.Length; i++)
                {
                    output[j] = input[i];
                    j++;
                }
            }
        }

        /// <summary>
        /// Computes final hash code.
        /// </summary>
        /// <param name="input">Input data.</param>
        /// <returns>Computed hashcode.</returns>
        public byte[] ComputeFinalBlock(byte[] input)
        {
            //Compute the last block.
            SHA1Provider.TransformFinalBlock(input, 0, input.Length);
            return SHA1Provider.Hash;
        }

        /// <summary>
        /// GetFileHashCode in normal hex format.
        /// </summary>
        /// <param name="filename">filename of the file.</param>
        /// <returns>Hash codein hex.</returns>
        public static string GetFileHashCodeInHex(string filename)
        {
            return AD_Utils.ByteToHec(GetFileHashCodeInBytes(filename));
        }

        /// <summary>
        /// GetFileHashCodeInBytes.
        /// </summary>
        /// <param name="filename">filename of the file.</param>
        /// <returns>Hash code in bytes.</returns>
        public static byte[] GetFileHashCodeInBytes(string filename)
        {
            // Hashes the raw file bytes, any signature line included, so the result differs from
            // TamperProofSignature's line-based hash. A missing file throws from FileMode.Open.
            byte[] hashCode = new byte[0];
            SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider();
            using (FileStream fs = new FileStream(filename, FileMode.Open))
            {
                hashCode = provider.ComputeHash(fs);
            }
            return hashCode;
        }

    }// class EllaVanShaHashCodeProvider
}// namespace PrivaLio.TamperProof
