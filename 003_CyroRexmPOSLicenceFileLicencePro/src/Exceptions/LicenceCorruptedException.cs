/*
 * Licence exception thrown when the licence file cannot be deserialised. It carries a fixed
 * resource message and keeps the original error as its inner exception.
 */
using CyroRex.mPOS.Licence.Exceptions;
using CyroRex.mPOS.Licence.FileLicenceProvider.Resources;
using System;

namespace CyroRex.mPOS.Licence.FileLicenceProvider.Exceptions
{
    public sealed class LicenceCorruptedException : LicenceException
    {
        public LicenceCorruptedException(Exception innerException)
            : base(Messages.LicenceCorrupted, innerException)
        { }
    }
}
