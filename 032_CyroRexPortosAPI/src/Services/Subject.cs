/*
 * Mutable subject record holding only SID, built from its binding DTO through the internal
 * constructor.
 */
using System;

namespace CyroRex.Portos.API.Services
{
    public sealed class Subject
    {
        public uint SID { get; set; }


        internal Subject(SubjectDTO data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            SID = data.SID;
        }
    }
}
