/*
 * Contract for keyed encoding and decoding of a byte range, plus whole-array encryption and
 * decryption that return arrays.
 */
namespace JALDERO.v1.Security
{
    public interface IByteArrEncryptDecrypt
    {
        void Encode(ref byte[] buff, int offset, int[] Key, int keyoffset, int len);
        void Decode(ref byte[] buff, int offset, int[] Key, int keyoffset, int len);
        byte[] EncryptBytes(byte[] data);
        byte[] DecrypteBytes(byte[] data);
    }
}
