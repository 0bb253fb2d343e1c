/*
 * Holds printable byte content as a read-only list with an optional creation date. The byte-array
 * constructors turn a non-null array into a read-only collection and pass null through, so a null
 * array also ends in ArgumentNullException from the main constructor.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Data.Records
{
    public sealed class PrintRecord : Record
    {
        #region Fields

        private readonly IReadOnlyList<byte> contentField;
        private readonly DateTimeOffset createDateField;

        #endregion

        #region Constructors

        /// <summary>
        /// Without a date the record gets default(DateTimeOffset), that is DateTimeOffset.MinValue.
        /// </summary>
        public PrintRecord(byte[] content)
            : this(default, content != null ? content.ToReadOnlyCollection() : default)
        {
        }

        public PrintRecord(DateTimeOffset createDate, byte[] content)
            : this(createDate, content != null ? content.ToReadOnlyCollection() : default)
        {
        }

        public PrintRecord(DateTimeOffset createDate, IReadOnlyList<byte> content)
        {
            createDateField = createDate;
            contentField = content ?? throw new ArgumentNullException(nameof(content));
        }

        #endregion

        #region Public properties

        public IReadOnlyList<byte> Content
        {
            get { return contentField; }
        }

        public override DateTimeOffset CreateDate
        {
            get { return createDateField; }
        }

        #endregion
    }
}
