using System;
using System.ComponentModel.DataAnnotations;

namespace Commands
{
    /// <summary>
    /// An entity with <see cref="int"/> <see cref="Id"/>.
    /// </summary>
    abstract class Record2 : IIdentifiable<int>
    {
        /// <summary>
        /// <para>
        /// Init an instance of <see cref="Record2"/>.
        /// </para>
        /// </summary>
        protected Record2() : base()
        { }

        /// <summary>
        /// <para>
        /// Copy-constructor.
        /// </para>
        /// </summary>
        /// <param name="record">An existing <see cref="Record2"/> instance to copy properties from.</param>
        protected Record2(Record2 record) : base()
        {
            // A missing source is rejected before any member is read, so callers get an
            // ArgumentNullException naming the parameter rather than a NullReferenceException.
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Only Id is set here, so the copy carries the same primary key as its source.
            Id = record.Id;
        }   //  Record2

        /// <summary>
        /// <para>
        /// Unique identifier of the entity.
        /// </para>
        /// </summary>
        [Key]
        public int Id { get; set; }
    }   //  class Record2
}
