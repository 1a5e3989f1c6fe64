/*
 * Contract for reading and writing whole files as bytes, with optional decryption or encryption.
 */
namespace JALDERO.v1.File
{
    public interface IFile
    {
        byte[] ReadAllBytes(string path, bool isDecrypt);
        void WriteAllBytes(string path, byte[] buff, bool isEncrypt);
    }
}
