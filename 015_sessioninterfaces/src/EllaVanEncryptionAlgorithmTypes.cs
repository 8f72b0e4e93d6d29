/*
 * Names three algorithm choices numbered from 1, so the value 0 matches no member.
 */
namespace sessioninterfaces
{
    public enum EllaVanEncryptionAlgorithmTypes
    {
        Base64 = 1,
        Rijndael = 2,
        TripleDES = 3
    }
}
