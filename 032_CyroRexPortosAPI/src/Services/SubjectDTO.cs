/*
 * Binding target for the subject file; ToSubject copies its SID into a Subject.
 */
namespace CyroRex.Portos.API.Services
{
    public class SubjectDTO
    {
        public uint SID { get; set; }

        public Subject ToSubject()
        {
            return new Subject(this);
        }
    }
}
