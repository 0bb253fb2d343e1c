using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.SerialTransport;

namespace CyroRex.GardaVio.Commands
{
    /// <summary>
    /// Base for one request/response exchange with the storage unit: compose the request, send it,
    /// read a fixed-length response, parse it, and optionally throw on a device error code.
    /// </summary>
    internal abstract class Command<TResult> where TResult : ChduResult
    {
        /// <summary>
        /// Gets the expected length of the command response in bytes.
        /// </summary>
        protected virtual long ResponseLength { get; } = 8;

        /// <summary>
        /// Gets a value specifying whether to automatically throw an exception if the result contains an error code.
        /// </summary>
        protected virtual bool DoThrowOnResultError { get; } = true;

        /// <summary>
        /// When overridden by a derived class, composes a command to be sent to the device.
        /// </summary>
        /// <returns>A command to be sent to the device.</returns>
        protected abstract byte[] ComposeRequestCommand();

        /// <summary>
        /// When overridden by a derived class, parses the response and returns a result object.
        /// </summary>
        /// <param name="result">The byte array containing a device response.</param>
        /// <returns>A result object.</returns>
        protected abstract TResult ParseResult(byte[] result);

        /// <summary>
        /// Executes the command for the specified transport.
        /// </summary>
        /// <param name="transport">The transport object.</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation of the execution.</param>
        /// <returns>The command's result object.</returns>
        public async Task<TResult> ExecuteAsync(ITransport transport, CancellationToken cancellationToken)
        {
            if (transport == null)
                throw new ArgumentNullException(nameof(transport));

            byte[] commandMessage = ComposeRequestCommand();
            byte[] responseMessageData;
            try
            {
                // The read expects exactly ResponseLength bytes; a derived command that gets a
                // longer reply must override ResponseLength, or the read will stop short or time
                // out.
                responseMessageData = await transport.WriteAndReadAsync(commandMessage, ResponseLength, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (WriteTransportException e)
            {
                throw new GardaVioTransportException("Chyba pri odosielaní údajov na dátové úložisko.", e);
            }
            catch (BusyPortException e)
            {
                throw new GardaVioTransportException(
                    "Aplikácia nedokáže nadviazať spojenie s dátovým úložiskom, pretože spojenie je obsadené inou aplikáciou.",
                    e);
            }
            catch (TransportException e) when (e.InnerException is FileNotFoundException)
            {
                throw new GardaVioTransportException(
                    "Aplikácia nedokáže nadviazať spojenie s dátovym úložiskom. Uistite sa, že úložisko je pripojené na porte " +
                    e.PortName + ".", e);
            }
            catch (TransportException e) when (e.InnerException is ReadTimeoutException timeout)
            {
                throw new GardaVioTransportException(
                    $"Odpoveď z dátového úložiska neprišla v stanovenom limite ({timeout.Timeout} ms).", e);
            }
            catch (TransportException e)
            {
                throw new GardaVioTransportException("Nastala transportná chyba pri komunikácii s chráneným dátovým úložiskom.",
                    e);
            }
            catch (TimeoutException e)
            {
                throw new GardaVioTransportException(
                    "Čítanie odpovede z dátového úložiska nebolo dokončené v stanovenom časovom limite.", e);
            }
            catch (OperationCanceledException e)
            {
                throw new GardaVioTransportException("Čítanie odpovede z dátového úložiska bolo prerušené.", e);
            }
            catch (Exception e)
            {
                throw new GardaVioTransportException("Nastala chyba pri komunikácii s dátovým úložiskom.", e);
            }

            // Parsing runs outside the try, so exceptions thrown while parsing are not wrapped as
            // transport errors.
            var result = ParseResult(responseMessageData);
            if (DoThrowOnResultError)
            {
                result.ThrowOnError();
            }

            return result;
        }
    }

    /// <summary>
    /// Base for commands whose reply only carries the common result fields.
    /// </summary>
    internal abstract class Command : Command<ChduResult>
    {
        protected sealed override ChduResult ParseResult(byte[] result)
        {
            return new ChduResult(result);
        }
    }
}
