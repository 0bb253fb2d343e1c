/*
 * Immutable progress report holding a whole-number percentage and an optional message. Its
 * factories derive the percentage from counts.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public sealed class ProgressValue
    {
        public ProgressValue(int percentage, string message = null)
        {
            Perentage = percentage;
            Message = message;
        }

        public int Perentage { get; }

        public string Message { get; }


        public static ProgressValue Create(int itemsProcessed, int itemsCount, string message = null)
        {
            // Widens to long so that both count overloads share one formula.
            return Create((long)itemsProcessed, (long)itemsCount, message);
        }

        public static ProgressValue Create(long itemsProcessed, long itemsCount, string message = null)
        {
            // Zero items gives 0 instead of dividing by zero. Otherwise the fraction times 100 is
            // truncated, e.g. 3 of 8 gives 37.5, which becomes 37.
            return new ProgressValue(
                (int)(itemsCount != 0 ? (double)itemsProcessed / itemsCount * 100 : 0)
            , message);
        }

        public static ProgressValue Create(double percentage, string message = null)
        {
            // The cast truncates toward zero, so 99.9 becomes 99.
            return new ProgressValue((int)percentage, message);
        }
    }
}
