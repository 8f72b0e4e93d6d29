using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace PrivaLio.TamperProof
{
    /// <summary>
    /// Signs a text file by appending a last line of SignaturePrefix plus Base64 of the
    /// RSA-encrypted line hash. It checks a file by recomputing that hash. Only
    /// SignaturePlace.Bottom works; Top throws.
    /// </summary>
    public class TamperProofSignature
    {
        public static readonly string SignaturePrefix = "@@sig@@";
        private static UnicodeEncoding ByteHasher = new UnicodeEncoding();
        /// <summary>
        /// Only sets how many bytes are buffered per TransformBlock call. SHA-1 over the same bytes
        /// gives the same digest for any positive size, so signing and checking may use different
        /// values.
        /// </summary>
        private int m_blockSize = 50;

        /// <summary>
        /// Gets and sets BlockSize for compute hascode algoritm. Default is 50.
        /// </summary>
        public int HashAlgorythmBlockSize
        {
            get { return m_blockSize; }
            set { m_blockSize = value; }
        }

        /// <summary>
        /// Checks file signature.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="place">The place where signature stored inside file. Currently
        /// only signature at the bottom is supported.</param>
        /// <returns>True if signature for the file is valid, false else.</returns>
        public bool CheckFileSignature(string filename, SignaturePlace place)
        {
            // A missing file gives false. Any exception, such as bad Base64 on the last line or
            // the Top place, also gives false.
            byte[] hashCode=null;
            bool b = false;
            if (File.Exists(filename))
            {

                try
                {
                    hashCode = GetSignature(filename, place);
                    b = Check(filename,place,hashCode);
                }
                catch (Exception)
                {
                }

            }
            return b;
        }

        /// <summary>
        /// The stored value is RSA-decrypted and compared, as Base64, with a freshly computed line
        /// hash. A null from RSADecrypt gives false.
        /// </summary>
        private bool Check(string filename,SignaturePlace place,byte[] hashCode)
        {
            bool result = false;
            if (hashCode != null && hashCode.Length != 0)
            {
                result = hashCode.Length == 0;
                if (!result)
                {
                    byte[] encryptedByRsaBlock = NewMethod(filename, true);

                    //Arrays to string
                    byte[] decryptedHashCode = EllaVanRsaCryptProvider.RSADecrypt(hashCode, false);
                    string encryptedByRsaBlockStr = Convert.ToBase64String(GetHashCode(filename));
                    string encryptedHashCode = decryptedHashCode == null ? null : Convert.ToBase64String(decryptedHashCode);
                    result = encryptedHashCode != null && encryptedByRsaBlockStr == encryptedHashCode;
                }
            }

            return result;
        }


        public bool SignFile(string filename, SignaturePlace place)
        {
            bool result = false;
            if (File.Exists(filename))
            {
                // GetSignature returns an empty array only for an unsigned file, which is then
                // signed. A file already signed is verified instead. An empty file, or a last line
                // that is just the prefix, gives null and so false.
                byte[] hashCode = GetSignature(filename, place);
                if (hashCode != null && hashCode.Length == 0)
                {
                    hashCode = NewMethod(filename, false);
                    WriteSignature(filename, hashCode, place);
                    result = true;
                }
                else
                {
                    result = Check(filename, place, hashCode);
                }
            }

            return result;
        }//SignFile

        /// <summary>
        /// Gets signature of the file.
        /// </summary>
        /// <param name="filename">File path.</param>
        /// <param name="place">The place of signature,top or bottom.</param>
        /// <returns>Signature of the file.</returns>
        private byte[] GetSignature(string filename, SignaturePlace place)
        {
            byte[] result = null;
            if (File.Exists(filename))
            {

                switch (place)
                {
                    case SignaturePlace.Top:
                        throw new Exception("Top signature not supported yet.");
                    case SignaturePlace.Bottom:
                        // FileShare.ReadWrite lets the file be read while other handles have it
                        // open for reading or writing.
                        using (StreamReader sr = new StreamReader(File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)))
                        {
                            //Read last lines of the file
                            //Read to the end of file
                            //Assume that signature is written on one line!
                            string curr_line = sr.ReadLine();
                            // Only the last line counts; a signature line further up is not found
                            // here.
                            if (curr_line != null)
                            {
                                string line = sr.ReadLine();
                                while (line != null)
                                {
                                    curr_line = line;
                                    line = sr.ReadLine();
                                }


                                //Check if last line contain signature.
                                if (curr_line.StartsWith(SignaturePrefix))
                                {
                                    // A last line that is exactly the prefix leaves result null.
                                    if (curr_line.Length > SignaturePrefix.Length)
                                    {
                                        result = Convert.FromBase64String(curr_line.Substring(SignaturePrefix.Length));
                                    }
                                }
                                else
                                {
                                    // An empty array means the last line has no signature, which
                                    // SignFile treats as unsigned.
                                    result = new byte[0];
                                }
                            }
                        }
                        break;

                }
            }
            return result;
        }

        /// <summary>
        /// Writes additional information to the end of file.
        /// </summary>
        /// <param name="filename">File name.</param>
        /// <param name="addInfo">Additional information.</param>
        private void WriteSignature(string filename, byte[] addInfo, SignaturePlace place)
        {
            if (addInfo != null)
            {
                switch (place)
                {
                    case SignaturePlace.Top:
                        throw new Exception("Top signature not supported yet.");
                    case SignaturePlace.Bottom:
                        // The newline comes first so the signature sits on its own last line even
                        // when the file lacks a final line break. GetSignature relies on that.
                        using (StreamWriter sw = File.AppendText(filename))
                        {
                            //Assume that signature is written at the new line
                            sw.Write(Environment.NewLine);
                            sw.Write(SignaturePrefix);
                            sw.Write(Convert.ToBase64String(addInfo));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the RSA-encrypted line hash, or null if encryption fails.
        /// </summary>
        private byte[] NewMethod(string filename, bool showTime)
        {
            byte[] hashCode = GetHashCode(filename);
            byte[] encryptedByRsaBlock = EllaVanRsaCryptProvider.RSAEncrypt(hashCode, false);
            byte[] decryptedFileData = EllaVanRsaCryptProvider.RSADecrypt(encryptedByRsaBlock, false);

            return EllaVanRsaCryptProvider.RSAEncrypt(GetHashCode(filename), false);
        }


        /// <summary>
        /// Computes hashcode of a file ingoring comments.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <returns>Hashcode of file.</returns>
        private byte[] GetHashCode(string filename)
        {
            // The hash is SHA-1 of the UTF-16 bytes of every line not starting with
            // SignaturePrefix, joined without line breaks. Line endings, blank lines and the
            // signature line therefore do not affect it. The lines "ab","c" and "a","bc" hash
            // alike.
            EllaVanShaHashCodeProvider shaHashCodeProvider =null;
            byte[] resultHashCode = new byte[0];
            if (File.Exists(filename))
            {
                using (StreamReader sr = new StreamReader(File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)))
                {
                   shaHashCodeProvider = new EllaVanShaHashCodeProvider();

                    //Read to the end of file
                    byte[] notProcessedData = new byte[0];
                    string line = sr.ReadLine();
                    // An empty file yields an empty array, not a digest.
                    if (line != null)
                    {
                        while (line != null)
                        {
                            // Prefixed lines are left out wherever they appear in the file, not
                            // only at the end.
                            if (!line.StartsWith(SignaturePrefix))
                            {
                                //Convert line to byte[]
                                byte[] dataToHash = ByteHasher.GetBytes(line);

                                //Merge "not processed data" with "dataToHash"

                                ConcateByteArray(dataToHash, ref notProcessedData);
                                //Do hashcode for this block
                                shaHashCodeProvider.ComputeBlock(notProcessedData, m_blockSize, out notProcessedData);
                            }
                            line = sr.ReadLine();
                        }
                        // Bytes still buffered from the last partial block go into the final
                        // transform.
                        resultHashCode = shaHashCodeProvider.ComputeFinalBlock(notProcessedData);
                    }

                }
            }
            return resultHashCode;
        }

        /// <summary>
        /// Merges one byte[] array to another
        /// </summary>
        /// <param name="inputData">array to merge next to another array</param>
        /// <param name="accumulator">storage for all input bytes array</param>
        private void ConcateByteArray(byte[] inputData, ref byte[] accumulator)
        {
            // Grows accumulator and copies inputData after its old contents. For example, lengths
            // 20 and 6 give 26 bytes, with inputData at indexes 20 to 25.
            int oldLength = accumulator.Length;
            Array.Resize<byte>(ref accumulator, accumulator.Length + inputData.Length);
            foreach (byte item in inputData)
            {
                accumulator[oldLength] = item;
                oldLength++;
            }
        }

        /// <summary>
        /// Checks if debug mode is on.
        /// </summary>
        /// <returns>True if debug.</returns>
        private bool IsDebugMode()
        {
            if (TraceHelper.TraceLevel == TraceLevel.Verbose)
                return true;
            return false;
        }
    }// class TamperProofSignature
}// namespace PrivaLio.TamperProof
