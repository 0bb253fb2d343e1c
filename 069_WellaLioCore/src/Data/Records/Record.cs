/*
 * Abstract base that requires each record type to supply a creation date.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public abstract class Record
    {
        #region Constructors

        protected Record()
        {
        }
        #endregion
        #region Public properties

        public abstract DateTimeOffset CreateDate { get; }

        #endregion
    }
}
