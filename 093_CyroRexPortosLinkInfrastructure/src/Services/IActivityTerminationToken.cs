/*
 * Handle returned when an activity is raised; calling TerminateActivity ends that activity.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IActivityTerminationToken
    {
        void TerminateActivity();
    }
}
