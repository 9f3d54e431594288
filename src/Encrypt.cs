/*
 * Declares static P/Invoke entry points into the native library rspencrypt_c.dll, so managed
 * callers can run its file and string encryption and decryption routines and its control and query
 * functions directly. Each declaration uses the stdcall convention and returns the native int
 * unchanged, with no managed checking or translation of the result. String arguments are marshaled
 * with the DllImport default character set, and StringBuilder arguments act as caller-owned
 * writable buffers that the native code fills.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RSPEncrypt
{
    /// <summary>
    /// Holds no state; every member is an extern method, and the library is loaded and each entry
    /// point resolved on its first call, raising DllNotFoundException or
    /// EntryPointNotFoundException if either cannot be found.
    /// </summary>
    public class Encrypt
    {
        /// <summary>
        /// The file routines take input path, output path and password as strings; marshaling is
        /// positional, so the parameter order here must match the native export exactly.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int NewEncryptFileRC4(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int NewDecryptFileAES(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int NewDecryptFileAES_CTR(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int NewDecryptFileRC4(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int NewEncryptFileAES(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int NewEncryptFileAES_CTR(string Inputfile, string OutPutFile, string Password);

        /// <summary>
        /// CancelExecution takes no arguments and no handle, so whatever it acts on is chosen by
        /// state inside the native library; PauseExecution and ResumeExecution follow the same
        /// pattern.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int CancelExecution();

        /// <summary>
        /// Before calling a string routine, set OutPutString's Capacity; the marshaler hands the
        /// native side a buffer of that size, and no length is passed alongside it, so the capacity
        /// is the only bound the buffer carries.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int DecryptStringAES(string InputString, StringBuilder OutPutString, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int DecryptStringAES_CTR(string InputString, StringBuilder OutPutString, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int DecryptStringRC4(string InputString, StringBuilder OutPutString, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int EncryptStringAES(string InputString, StringBuilder OutPutString, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int EncryptStringAES_CTR(string InputString, StringBuilder OutPutString, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int EncryptStringRC4(string InputString, StringBuilder OutPutString, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int PauseExecution();

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int ResumeExecution();

        /// <summary>
        /// Priority is passed through as a plain int, and the native code decides which values it
        /// accepts.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int SetProcessorPriority(int Priority);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetProgress();

        /// <summary>
        /// PrintError takes an int and writes text into data, so data needs enough Capacity before
        /// the call, as with the string routines.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int PrintError(int Value, StringBuilder data);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetReturnValue();

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetStatus();

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int About();

        /// <summary>
        /// Version also writes into a caller-supplied StringBuilder and needs its Capacity set
        /// first.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Version(StringBuilder data);

        /// <summary>
        /// These file routines keep the same parameter order as the others: input path, output
        /// path, then password.
        /// </summary>
        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int EncryptFileAES(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int EncryptFileRC4(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int DecryptFileAES(string Inputfile, string OutPutFile, string Password);

        [DllImport("rspencrypt_c.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int DecryptFileRC4(string Inputfile, string OutPutFile, string Password);
    }
}
