/*
 * Turns a transaction event into an inbound external communication record built from the event's
 * transaction, raw data and topic.
 */
namespace App.Serialization
{
    internal static class ExternalRecordMapper
    {
        internal static WellaLio.ExternalCommunicationRecord ToExternalRecord(
            this TransactionEventArgs context
        )
        {
            var payment = context.Transaction;

            // Source name and message type come from the message string resources, not from the
            // event.
            var ecr = new WellaLio.ExternalCommunicationRecord(
               payment.ReceivedAt,
               context.RawData,
               Messages.Strings.RecordSourceName(),
               WellaLio.CommunicationDirection.Inbound,
               context.Topic,
               Messages.Strings.RecordMessageType(),
               payment.EndToEndId
               );

            return ecr;
        }
    }
}
