using System.Security.Cryptography;
using System.Diagnostics;

namespace PrivaLio.TamperProof
{
    /// <summary>
    /// Static RSA helpers. A CryptographicException is logged as a warning and returned as null, so
    /// callers must check for null. Other exception types still propagate.
    /// </summary>
    public class EllaVanRsaCryptProvider
    {
        /// <summary>
        /// Encrypts with permanent private key.
        /// </summary>
        /// <param name="dataToEncrypt">Data to encrypt.</param>
        /// <param name="DoOAEPPadding">Padding algoritm.</param>
        /// <returns>Encrypted data.</returns>
        public static byte[] RSAEncrypt(byte[] dataToEncrypt, bool DoOAEPPadding)
        {
            // Both parameterless-key overloads take their key parameters from RsaKeyData.
            return RSAEncrypt(dataToEncrypt, RsaKeyData.GetRsaParameters(), DoOAEPPadding);
        }

        public static byte[] RSADecrypt(byte[] dataToDecrypt, bool DoOAEPPadding)
        {
            return RSADecrypt(dataToDecrypt, RsaKeyData.GetRsaParameters(), DoOAEPPadding);
        }


        /// <summary>
        /// DoOAEPPadding false selects PKCS#1 v1.5 padding. Input longer than the key and padding
        /// allow raises a CryptographicException, which ends in a null result.
        /// </summary>
        public static byte[] RSAEncrypt(byte[] dataToEncrypt, RSAParameters rsaKey, bool DoOAEPPadding)
        {
            byte[] encryptedData = null;
            try
            {
               
                //Create a new instance of RSACryptoServiceProvider, RSA advanced encryption algorythm.
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                using (RSA)
                {
                    //Apply private key to rsa
                    RSA.ImportParameters(rsaKey);
                    //Encrypt data
                    encryptedData = RSA.Encrypt(dataToEncrypt, DoOAEPPadding);

                   
                }
            }
            catch (CryptographicException e)
            {
                Trace.TraceWarning(UtilsLocalization.error_rsa_crypt, e.ToString());
                return null;
            }

            return encryptedData;
        }

        /// <summary>
        /// Any decryption failure reported as a CryptographicException ends in null here, not an
        /// exception.
        /// </summary>
        public static byte[] RSADecrypt(byte[] dataToDecrypt, RSAParameters rsaKey, bool DoOAEPPadding)
        {

            byte[] decryptedData = null;
            try
            {
                //Create a new instance of RSACryptoServiceProvider, RSA advanced encryption algorythm.
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();

                using (RSA)
                {
                    //Apply private key to rsa
                    RSA.ImportParameters(rsaKey);
                    //Decrypt data
                    decryptedData = RSA.Decrypt(dataToDecrypt, DoOAEPPadding);                    
                }
            }
            catch (CryptographicException e)
            {
                Trace.TraceWarning(UtilsLocalization.error_rsa_crypt, e.ToString());
                return null;
            }

            return decryptedData;
        }
    }

}
