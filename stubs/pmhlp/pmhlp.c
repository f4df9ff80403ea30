/* Stand-in for pmhlp.dll, the native decryptor of the mobile poker client's packet bodies, which is not available.
   PMDecrypt decrypts nothing: it answers failure (a nonzero status, no bytes written), so PokerMasterBodyDecryptor.Decrypt
   returns null and the live code takes its own path for a body it can't read. Built into x64\ and x86\ beside
   CalsaLia.exe, where PokerMasterBodyDecryptor.LoadPmhlp loads it from, when a MinGW-w64 compiler is present. */

__declspec(dllexport) int __stdcall PMDecrypt(const unsigned char *encryptedBytes, int encryptedBytesLengths,
                                             const unsigned char *keyBytes, unsigned char *result, int *resultLength)
{
    *resultLength = 0;
    return 1;
}
