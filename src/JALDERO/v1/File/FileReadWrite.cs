/*
 * Reads and writes whole files, optionally passing the bytes through ByteArrEncryptDecrypt's XOR
 * transform; a shared instance is available through Instance.
 */
using System;
using System.IO;
using JALDERO.v1.File;
using JALDERO.v1.Security;

namespace JALDERO.v1.File
{
    public class FileReadWrite : IFile
    {
        private static FileReadWrite mFrw;
        public FileReadWrite()
        {

        }
        /// <summary>
        /// Created on first access and reused afterwards; the public constructor still allows
        /// separate instances.
        /// </summary>
        public static FileReadWrite Instance
        {
            get
            {
                if (mFrw == null)
                {
                    mFrw = new FileReadWrite();
                }
                return mFrw;
            }
        }
        /// <summary>
        /// Returns null when no file exists at path. With isDecrypt set it applies EncryptBytes,
        /// the same XOR used when writing, so it restores bytes written with isEncrypt set.
        /// </summary>
        public byte[] ReadAllBytes(string path, bool isDecrypt)
        {
            byte[] buff = null;
            if (System.IO.File.Exists(path))
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
                {
                    buff = new byte[fs.Length];
                    fs.Read(buff, 0, (int)fs.Length);
                    if (isDecrypt)
                    {
                        ByteArrEncryptDecrypt baed = new ByteArrEncryptDecrypt();
                        buff = baed.EncryptBytes(buff);
                    }
                }
            }
            return buff;
        }

        /// <summary>
        /// Deletes any existing file first, so a null buff leaves no file at path. Errors from
        /// creating the directory or writing are logged through NGUIDebug and swallowed, while an
        /// error from the delete propagates. With isEncrypt set, the caller's array is XORed in
        /// place.
        /// </summary>
        public void WriteAllBytes(string path, byte[] buff, bool isEncrypt)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            try
            {
                string dir = Directory.GetParent(path).FullName;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (buff != null)
                {
                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        byte[] byte_File = buff;
                        if (isEncrypt)
                        {
                            ByteArrEncryptDecrypt baed = new ByteArrEncryptDecrypt();
                            byte_File = baed.EncryptBytes(byte_File);
                        }
                        fs.Write(byte_File, 0, byte_File.Length);
                    }
                }
            }
            catch (Exception e)
            {
                NGUIDebug.Log(e.Message);
            }
        }
    }
}
