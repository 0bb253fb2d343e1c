/*
 * Routes receipt print requests to named printers and turns receipt content into ESC/POS command
 * bytes. PrinterManager stores printers by name and can mark one as the default. PrinterBase
 * handles each print request the same way: it checks the arguments, gets a formatter from the
 * subclass, wraps context, settings and formatter in a PrintJob2, picks a plan by context type,
 * renders the plan to a PrintDocument and passes it to the subclass's ExecuteAsync.
 * EscPosReceiptWriter appends commands and CR LF line ends to an in-memory stream and hands the
 * bytes out once as a PrintDocument, using an EscPosOptions built from PosPrinterSettings.
 * StreamRangeLock and LockEntireFile lock a file's bytes and release the lock once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Receipts.Printing;
using App.Text;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;
using EscPosRendering;
using WellaLio.Core.Data;

namespace App.Receipts.Printing {
    /// <summary>
    /// Holds a lock on one byte range of a FileStream and releases it at most once, either through
    /// Unlock or through disposal.
    /// </summary>
    internal sealed class StreamRangeLock : IDisposable
    {
        private readonly FileStream stream;
        private readonly long offset;
        private readonly long length;
        /// <summary>
        /// Set after the first successful Unlock, so repeated Unlock or Dispose calls do not call
        /// FileStream.Unlock again on a range that is no longer locked.
        /// </summary>
        private bool unlocked;
        private bool disposed;

        public StreamRangeLock(FileStream stream, long offset, long length)
        {
            this.stream = stream ?? throw new ArgumentNullException(StringTable.GetString0());
            this.offset = offset;
            this.length = length;
        }

        /// <summary>
        /// If stream.Unlock throws, the flag stays false and a later call tries again.
        /// </summary>
        public void Unlock()
        {
            if (unlocked)
                return;
            stream.Unlock(offset, length);
            unlocked = true;
        }

        /// <summary>
        /// A finalizer would call this with disposing false, which only marks the lock as disposed.
        /// The FileStream may already be finalized then, so it is not touched.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
                Unlock();
            disposed = true;
        }

        /// <summary>
        /// Implemented explicitly, so callers release the lock with a using block or a cast to
        /// IDisposable, or by calling Unlock directly.
        /// </summary>
        void IDisposable.Dispose() => Dispose(true);
    }
}

namespace App.Receipts.Printing {
    internal static class FileStreamLockExtensions
    {
        /// <summary>
        /// Locks the bytes from 0 up to the stream's length at the moment of the call. Bytes
        /// appended later are outside the locked range.
        /// </summary>
        public static StreamRangeLock LockEntireFile(this FileStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(StringTable.GetString1());
            int offset = 0;
            // The length is read once and used for both the Lock call and the returned object, so
            // Unlock releases exactly the range that was locked.
            long length = stream.Length;
            stream.Lock((long) offset, length);
            return new StreamRangeLock(stream, 0L, length);
        }
    }
}

namespace App.Receipts.Printing {
    /// <summary>
    /// Gathers the three inputs a print plan needs: the request context, the printer settings and
    /// the formatter that will produce the output. All three are checked for null when the job is
    /// built.
    /// </summary>
    internal class PrintJob2<TContext> where TContext : class
    {
        private readonly TContext context;
        private readonly PrinterSettings settings;
        private readonly ITextPrinter formatter;

        public PrintJob2(TContext context, PrinterSettings settings, ITextPrinter formatter)
        {
            // The cast to object lets a reference-type parameter be compared with null without
            // relying on any operator overload TContext might declare.
            if ((object) context == null)
                throw new ArgumentNullException(StringTable.GetString2());
            this.context = context;
            this.settings = settings ?? throw new ArgumentNullException(StringTable.GetString3());
            this.formatter = formatter ?? throw new ArgumentNullException(StringTable.GetString4());
        }

        public TContext Context => context;

        public PrinterSettings Settings => settings;

        public ITextPrinter Formatter => formatter;
    }
}

namespace WellaLio.Infrastructure.Printing
{
    /// <summary>
    /// Keeps registered printers in registration order, each under a unique name, plus the name of
    /// an optional default printer.
    /// </summary>
    public sealed class PrinterManager : IPrinterProvider
    {
        /// <summary>
        /// A list of pairs rather than a dictionary. Lookups compare names with PrinterName.Equals
        /// and scan the list, and every read and write locks on the list itself.
        /// </summary>
        private readonly IList<KeyValuePair<PrinterName, IPrinter>> printers;
        private PrinterName defaultPrinterName;

        public PrinterManager() => printers = (IList<KeyValuePair<PrinterName, IPrinter>>) new List<KeyValuePair<PrinterName, IPrinter>>();

        internal PrinterName DefaultPrinterName
        {
            get => defaultPrinterName;
            private set => defaultPrinterName = value;
        }

        /// <summary>
        /// Registers the printer without making it the default.
        /// </summary>
        public void RegisterPrinter(PrinterName name, IPrinter printer) => RegisterPrinter(name, printer, false);

        /// <summary>
        /// The printer is added first, so a duplicate name throws before the default is changed.
        /// Registering a later printer with isDefault true replaces the earlier default name.
        /// </summary>
        public void RegisterPrinter(PrinterName name, IPrinter printer, bool isDefault)
        {
            if (name == (PrinterName) null)
                throw new ArgumentNullException(StringTable.GetString5());
            AddPrinter(name, printer);
            if (!isDefault)
                return;
            DefaultPrinterName = name;
        }

        /// <summary>
        /// Throws PrinterNotFoundException when no default has been set. Otherwise it goes through
        /// GetPrinter, which also throws if the stored name no longer resolves to a printer.
        /// </summary>
        public IPrinter GetDefaultPrinter()
        {
            PrinterName defaultName = DefaultPrinterName;
            if (defaultName == (PrinterName) null)
                throw new PrinterNotFoundException(StringTable.GetString6());
            return GetPrinter(defaultName);
        }

        /// <summary>
        /// A name with no registered printer fails with PrinterNotFoundException built from the
        /// name. This method never returns null.
        /// </summary>
        public IPrinter GetPrinter(PrinterName name)
        {
            if (name == (PrinterName) null)
                throw new ArgumentNullException(StringTable.GetString5());
            IPrinter printer = FindPrinter(name);
            if (printer == null)
                throw PrinterNotFoundException.Create((string) name);
            return printer;
        }

        private IPrinter FindPrinter(PrinterName name)
        {
            // FirstOrDefault on a list of KeyValuePair structs gives a pair with a null Value when
            // nothing matches, so a missing name comes back as null here.
            lock (printers)
                return printers.FirstOrDefault<KeyValuePair<PrinterName, IPrinter>>((Func<KeyValuePair<PrinterName, IPrinter>, bool>) (entry => PrinterName.Equals(name, entry.Key))).Value;
        }

        private bool ContainsPrinter(PrinterName name) => FindPrinter(name) != null;

        /// <summary>
        /// The check and the add happen under one lock, so two threads cannot both add the same
        /// name. The nested lock taken in FindPrinter is the same monitor entered again by the same
        /// thread.
        /// </summary>
        private void AddPrinter(PrinterName name, IPrinter printer)
        {
            lock (printers)
            {
                // Duplicate names are rejected with an InvalidOperationException whose message is
                // formatted with the name.
                if (ContainsPrinter(name))
                    throw new InvalidOperationException(string.Format(StringTable.GetString7(), (object) name));
                printers.Add(new KeyValuePair<PrinterName, IPrinter>(name, printer));
            }
        }

        /// <summary>
        /// Returns null when no default has been registered. Unlike GetDefaultPrinter, it does not
        /// throw.
        /// </summary>
        PrinterName IPrinterProvider.GetDefaultPrinterName() => DefaultPrinterName;
    }
}

namespace WellaLio.Infrastructure.Printing.Printers
{
    /// <summary>
    /// Base for printers. The public print methods share one pipeline, and subclasses supply the
    /// status query, drawer control, formatter creation and delivery of the rendered document.
    /// </summary>
    public abstract class PrinterBase : IPrinter
    {
        private readonly PrinterSettings settings;

        internal PrinterBase(PrinterSettings settings) => this.settings = settings ?? throw new ArgumentNullException(StringTable.GetString8());

        protected PrinterSettings Settings => settings;

        public abstract PrinterName Name { get; }

        /// <summary>
        /// A printer whose status is not Ready fails here, before any output starts.
        /// </summary>
        public async Task ThrowOnErrorAsync(CancellationToken cancellationToken)
        {
            // The status comes from the subclass's GetStatusAsync. Any value other than Ready
            // raises PrinterNotReadyException with this printer's Name.
            if (await GetStatusAsync(cancellationToken).ConfigureAwait(false) != WellaLio.Core.Data.PrinterStatus.Ready)
                throw new PrinterNotReadyException(Name);
        }

        /// <summary>
        /// This method is not async, so null arguments throw straight to the caller instead of
        /// being stored in the returned task. Rendering through PrintRequests also runs
        /// synchronously before ExecuteAsync starts.
        /// </summary>
        public Task<PrintResult> PrintReceiptAsync(ReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            if (printContext == null)
                throw new ArgumentNullException(StringTable.GetString2());
            if (options == null)
                throw new ArgumentNullException(StringTable.GetString9());
            // A new formatter is created for every call, so options from one request do not carry
            // over into the next.
            ITextPrinter formatter = CreateFormatter(options);
            PrintJob2<ReceiptPrintContext> job = new PrintJob2<ReceiptPrintContext>(printContext, Settings, formatter);
            // C# picks the CreateReceiptCopyPlan overload by the job's context type. Each print
            // method can therefore get its own plan, which subclasses can replace by overriding
            // that overload.
            PrintDocument result = CreateReceiptCopyPlan(job).PrintRequests();
            return ExecuteAsync(result, cancellationToken);
        }

        /// <summary>
        /// Receipts and receipt copies both get their plan from ReceiptPrinter.CreateCopyPrinter,
        /// called with the matching job type.
        /// </summary>
        internal virtual PrintJob CreateReceiptCopyPlan(PrintJob2<ReceiptPrintContext> job) => ReceiptPrinter.CreateCopyPrinter(job);

        public Task<PrintResult> PrintReceiptCopyAsync(ReceiptCopyPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            if (printContext == null)
                throw new ArgumentNullException(StringTable.GetString2());
            if (options == null)
                throw new ArgumentNullException(StringTable.GetString9());
            ITextPrinter formatter = CreateFormatter(options);
            PrintJob2<ReceiptCopyPrintContext> job = new PrintJob2<ReceiptCopyPrintContext>(printContext, Settings, formatter);
            PrintDocument result = CreateReceiptCopyPlan(job).PrintRequests();
            return ExecuteAsync(result, cancellationToken);
        }

        internal virtual PrintJob CreateReceiptCopyPlan(PrintJob2<ReceiptCopyPrintContext> job) => ReceiptPrinter.CreateCopyPrinter(job);

        public Task<PrintResult> PrintRequestsAsync(RequestsPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            if (printContext == null)
                throw new ArgumentNullException(StringTable.GetString2());
            if (options == null)
                throw new ArgumentNullException(StringTable.GetString9());
            ITextPrinter formatter = CreateFormatter(options);
            PrintJob2<RequestsPrintContext> job = new PrintJob2<RequestsPrintContext>(printContext, Settings, formatter);
            PrintDocument result = CreateReceiptCopyPlan(job).PrintRequests();
            return ExecuteAsync(result, cancellationToken);
        }

        /// <summary>
        /// Chooses the request plan from the filter on the context. Only a filter whose
        /// ProcessStatus is exactly Unprocessed gets HeaderRequestPrinter. No filter, a null status
        /// or any other status gets RequestPrinter.
        /// </summary>
        internal virtual PrintJob CreateReceiptCopyPlan(PrintJob2<RequestsPrintContext> job)
        {
            RegistrationFilter filter = job.Context.Filter;
            bool onlyUnprocessed;
            if (filter == null)
            {
                onlyUnprocessed = false;
            }
            else
            {
                System.Nullable<WellaLio.Core.Data.RegistrationRecordProcessStatus> status = filter.ProcessStatus;
                WellaLio.Core.Data.RegistrationRecordProcessStatus unprocessed = WellaLio.Core.Data.RegistrationRecordProcessStatus.Unprocessed;
                // HasValue is needed because GetValueOrDefault turns a null status into the enum's
                // default value, which could otherwise match Unprocessed. For example, a filter
                // with ProcessStatus null gives false and leads to RequestPrinter.
                onlyUnprocessed = status.GetValueOrDefault() == unprocessed & status.HasValue;
            }
            if (!onlyUnprocessed)
                return new RequestPrinter(job);
            return new HeaderRequestPrinter(job);
        }

        public Task<PrintResult> PrintTextAsync(
          NonfiscalReceiptPrintContext printContext,
          PrintingOptions options,
          CancellationToken cancellationToken)
        {
            if (printContext == null)
                throw new ArgumentNullException(StringTable.GetString2());
            if (options == null)
                throw new ArgumentNullException(StringTable.GetString9());
            ITextPrinter formatter = CreateFormatter(options);
            PrintJob2<NonfiscalReceiptPrintContext> job = new PrintJob2<NonfiscalReceiptPrintContext>(printContext, Settings, formatter);
            PrintDocument result = CreateReceiptCopyPlan(job).PrintRequests();
            return ExecuteAsync(result, cancellationToken);
        }

        /// <summary>
        /// Non-fiscal text requests always get a TextPlan.
        /// </summary>
        internal virtual PrintJob CreateReceiptCopyPlan(
          PrintJob2<NonfiscalReceiptPrintContext> job)
        {
            return (PrintJob) new TextPlan(job);
        }

        public abstract Task<WellaLio.Core.Data.PrinterStatus> GetStatusAsync(CancellationToken cancellationToken);

        public abstract Task<OpenDrawerResult> OpenDrawerAsync(WellaLio.Core.Data.DrawerPin? pin, CancellationToken cancellationToken);

        /// <summary>
        /// Called once for each print request, with that request's options, before the plan is
        /// built.
        /// </summary>
        internal abstract ITextPrinter CreateFormatter(PrintingOptions options);

        /// <summary>
        /// Receives the rendered document and is responsible for sending it to the device. Its task
        /// is what each print method returns.
        /// </summary>
        internal abstract Task<PrintResult> ExecuteAsync(PrintDocument result, CancellationToken cancellationToken);
    }
}

namespace App.Receipts.Printing {
    /// <summary>
    /// Writes ESC/POS command bytes and encoded text into a private MemoryStream. Finish exposes
    /// the collected bytes as a PrintDocument.
    /// </summary>
    internal class EscPosReceiptWriter : ITextPrinter
    {
        private readonly Stream buffer;
        private readonly CyroRex.EscPos.FontStyle baseFontStyle;
        private readonly EscPosOptions options;
        private readonly IFormatProvider formatProvider;
        private readonly Encoding textEncoding;

        public EscPosReceiptWriter(IFormatProvider formatProvider, EscPosOptions options)
        {
            this.formatProvider = formatProvider ?? throw new ArgumentNullException(StringTable.GetString58());
            this.options = options ?? throw new ArgumentOutOfRangeException(StringTable.GetString59());
            textEncoding = options.TextEncoding;
            buffer = (Stream) new MemoryStream();
            // Font B is the base style when condensed output is requested, and font A otherwise.
            // Every style change is built on top of this base, and every reset returns to it.
            baseFontStyle = options.UseCondensedFont ? CyroRex.EscPos.FontStyle.CharacterFontB : CyroRex.EscPos.FontStyle.CharacterFontA;
        }

        protected EscPosOptions Options => options;

        public IFormatProvider FormatProvider => formatProvider;

        protected Encoding TextEncoding => textEncoding;

        public uint LineWidth => Options.CharactersPerLine;

        /// <summary>
        /// Writes carriage return and line feed as raw bytes, outside the text encoding.
        /// </summary>
        public void Feed()
        {
            buffer.WriteByte((byte) 13);
            buffer.WriteByte((byte) 10);
        }

        /// <summary>
        /// The QR mode decides between the printer's own QR command and a raster bitmap made from
        /// the code. Any other mode value throws before anything is written to the buffer.
        /// </summary>
        public void Write(ReceiptId qrCode)
        {
            if (qrCode == null)
                throw new ArgumentNullException(StringTable.GetString12());
            byte[] data;
            switch (Options.QrCodeOptions.QrMode)
            {
                case EscPosQrCodeMode.EscPos:
                    data = EncodeQrCode(qrCode);
                    break;
                case EscPosQrCodeMode.Bitmap:
                    data = RenderQrCodeBitmap(qrCode);
                    break;
                default:
                    throw new InvalidOperationException(StringTable.GetString60());
            }
            // When QrCodeOptions.Enabled is set, a blank line is written above and below the code.
            bool withMargin = Options.QrCodeOptions.Enabled;
            if (withMargin)
                Feed();
            // The code is printed centered. Alignment is then set back to left, so any alignment
            // set before this call is not kept.
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Center));
            WriteBytes(data);
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));
            if (!withMargin)
                return;
            Feed();
        }

        private byte[] EncodeQrCode(ReceiptId qrCode)
        {
            if (qrCode == null)
                throw new ArgumentNullException(StringTable.GetString12());
            // The receipt id is encoded with the configured text encoding and sent as a Model 2 QR
            // code with module size 6 and error correction level Q.
            return CyroRex.EscPos.EscPosPrinter.PrintQrCode(TextEncoding.GetBytes((string) qrCode), CyroRex.EscPos.QrCodeModel.Model2, CyroRex.EscPos.QrCodeModuleSize.Size6, CyroRex.EscPos.QrCodeErrorCorrectionLevel.LevelQ);
        }

        private byte[] RenderQrCodeBitmap(ReceiptId qrCode)
        {
            if (qrCode == null)
                throw new ArgumentNullException(StringTable.GetString12());
            return CyroRex.EscPos.EscPosPrinter.PrintRasterBitImage(new CyroRex.EscPos.Models.EscPosImage(QrCodeExtensions.ToQrBmpBytes(qrCode)), CyroRex.EscPos.NVImageMode.Normal);
        }

        /// <summary>
        /// Barcodes are centered the same way as QR codes, and they also take their margin setting
        /// from QrCodeOptions.Enabled.
        /// </summary>
        public void Write(BarcodeOptions barcode)
        {
            if (barcode == null)
                throw new ArgumentNullException(StringTable.GetString61());
            bool withMargin = Options.QrCodeOptions.Enabled;
            if (withMargin)
                Feed();
            byte[] data = BarcodeEscPosEncoder.ToEscPosBytes(barcode, TextEncoding);
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Center));
            WriteBytes(data);
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));
            if (!withMargin)
                return;
            Feed();
        }

        /// <summary>
        /// Each call prints one line. The optional format and alignment apply only to that line and
        /// are undone after the line feed.
        /// </summary>
        public void Write(
          string text,
          TextFormat? format = null,
          TextAlignment? alignment = null)
        {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString28());
            // The format is applied before the text bytes because ESC/POS style commands affect
            // the bytes that follow them.
            ApplyFormat(format, alignment);
            byte[] bytes = TextEncoding.GetBytes(text);
            buffer.Write(bytes, 0, bytes.Length);
            Feed();
            ResetFormat(format, alignment);
        }

        /// <summary>
        /// A missing format and the zero format value are treated the same: no style command is
        /// written. The same goes for alignment.
        /// </summary>
        private void ApplyFormat(TextFormat? format, TextAlignment? alignment)
        {
            TextFormat textFormat = format.GetValueOrDefault();
            TextAlignment textAlignment;
            // Format flags are combined with the base font. For example, in condensed mode a bold
            // line is sent as font B plus bold, not as bold on font A.
            if (textFormat != 0)
            {
                CyroRex.EscPos.FontStyle fontStyle = baseFontStyle | FontStyleExtensions.ToFontStyle(textFormat);
                WriteBytes(CyroRex.EscPos.EscPosPrinter.SetFontStyle(fontStyle));
                if (textFormat.HasFlag(TextFormat.Inverted))
                    WriteBytes(CyroRex.EscPos.EscPosPrinter.WhiteBlackPrintingMode(true));
            }
            textAlignment = alignment.GetValueOrDefault();
            // When no alignment is given, the alignment currently in effect is kept.
            if (textAlignment == 0)
                return;
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(TextAlignmentMapper.ToEscPosAlignment(textAlignment)));
        }

        /// <summary>
        /// Undoes exactly what ApplyFormat set. It restores the base font, turns reverse printing
        /// off if Inverted was set, and sets alignment back to left rather than to any earlier
        /// alignment.
        /// </summary>
        private void ResetFormat(TextFormat? format, TextAlignment? alignment)
        {
            if (format.HasValue && format.Value != 0)
            {
                WriteBytes(CyroRex.EscPos.EscPosPrinter.SetFontStyle(baseFontStyle));
                if (format.Value.HasFlag(TextFormat.Inverted))
                    WriteBytes(CyroRex.EscPos.EscPosPrinter.WhiteBlackPrintingMode(false));
            }
            if (!alignment.HasValue || alignment.Value == 0)
                return;
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));
        }

        /// <summary>
        /// Writes a full-width line of dashes. For example, with 32 characters per line it writes
        /// 32 hyphens and then CR LF.
        /// </summary>
        public void Flush()
        {
            string separator = new string('-', (int) Options.CharactersPerLine);
            Write(separator, new TextFormat?(), new TextAlignment?());
        }

        /// <summary>
        /// Writes the printer reset, the code table, the base font, an optional drawer kick and an
        /// optional stored logo. It belongs before any content, because the reset command clears
        /// earlier modes.
        /// </summary>
        public void InitializePrinter()
        {
            WriteBytes(CyroRex.EscPos.EscPosPrinter.InitPrinter);
            // The configured table number is cast directly to the library's code table enum, so it
            // has to be a value that enum and the printer accept.
            CyroRex.EscPos.CharacterCodeTables codeTable = (CyroRex.EscPos.CharacterCodeTables) Options.CodePageTableNumber;
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetCharacterCodeTable(codeTable));
            WriteBytes(CyroRex.EscPos.EscPosPrinter.SetFontStyle(baseFontStyle));
            DrawerConnectionSettings drawer = Options.Drawer;
            if (drawer.Enabled)
                WriteBytes(CyroRex.EscPos.EscPosPrinter.OpenDrawer(drawer.Connector, (byte) 50, (byte) 250));
            NvImageSettings logo = Options.Logo;
            // An enabled logo is printed only when its index is above zero. An index of 0 skips
            // the logo.
            if (logo?.Enabled == true)
            {
                byte? index = logo?.Index;
                int? logoIndex = index.HasValue ? new int?((int) index.GetValueOrDefault()) : new int?();
                // The logo is printed centered from printer memory, then alignment goes back to
                // left and a line feed separates it from the text below.
                if (logoIndex.GetValueOrDefault() > 0 && logoIndex.HasValue)
                {
                    WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Center));
                    WriteBytes(CyroRex.EscPos.EscPosPrinter.PrintNVImage(logo.Index, logo.Mode));
                    WriteBytes(CyroRex.EscPos.EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));
                    Feed();
                }
            }
        }

        /// <summary>
        /// Writes FeedLinesCount blank lines and then the cut sequence from Close. A count of 0
        /// writes no blank lines.
        /// </summary>
        public void Begin()
        {
            // Both sides are widened to long so the int counter can be compared with the unsigned
            // count.
            for (int i = 0; (long) i < (long) Options.FeedLinesCount; ++i)
                Feed();
            Close();
        }

        /// <summary>
        /// The sink wraps the writer's own buffer stream, so it can be written out only once, and
        /// bytes added to the writer afterwards are part of that same stream.
        /// </summary>
        public PrintDocument Finish() => (PrintDocument) new EscPosReceiptWriter.OneShotStreamSink(buffer);

        protected void WriteBytes(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(StringTable.GetString62());
            buffer.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Feeds five lines and then makes a partial paper cut.
        /// </summary>
        public void Close()
        {
            WriteBytes(CyroRex.EscPos.EscPosPrinter.FeedLines((byte) 5));
            WriteBytes(CyroRex.EscPos.EscPosPrinter.PaperCut(CyroRex.EscPos.PaperCutMode.PartialCut));
        }

        /// <summary>
        /// A PrintDocument whose bytes can be copied to a target only once. Any further Write call
        /// throws.
        /// </summary>
        private class OneShotStreamSink : PrintDocument
        {
            private bool consumed;
            private readonly Stream source;
            private readonly object syncRoot;

            public OneShotStreamSink(System.IO.Stream source)
            {
                this.source = source ?? throw new ArgumentNullException(StringTable.GetString23());
                syncRoot = new object();
            }

            /// <summary>
            /// The target is checked for null and for being writable before the document is marked
            /// as used.
            /// </summary>
            public void Write(System.IO.Stream target)
            {
                if (target == null)
                    throw new ArgumentNullException(StringTable.GetString175());
                if (!target.CanWrite)
                    throw new ArgumentException(StringTable.GetString176(), StringTable.GetString175());
                // The document is marked as used before copying, so a copy that fails partway
                // cannot be retried on this instance.
                MarkConsumed();
                source.Position = 0L;
                // The source is rewound first because the writer leaves its position at the end.
                // The copy buffer is as large as the whole source.
                source.CopyTo(target, (int) source.Length);
            }

            private void MarkConsumed()
            {
                lock (syncRoot)
                {
                    if (consumed)
                        throw new InvalidOperationException(StringTable.GetString177());
                    consumed = true;
                }
            }
        }
    }
}

namespace App.Receipts.Printing {
    /// <summary>
    /// Line width, font, code page, encoding, QR, logo and drawer settings for the ESC/POS writer.
    /// Only Logo and Drawer can change after construction, through ApplyOverrides.
    /// </summary>
    internal sealed class EscPosOptions : System.IDeepCloneable<EscPosOptions>, System.IDeepCloneable
    {
        private readonly uint charactersPerLine;
        private readonly uint feedLinesCount;
        private readonly bool useCondensedFont;
        private readonly byte codePageTableNumber;
        private readonly Encoding textEncoding;
        private readonly QrCodeSettings qrCodeOptions;
        /// <summary>
        /// Not readonly, because ApplyOverrides replaces the logo and drawer settings with new
        /// objects instead of changing them in place.
        /// </summary>
        private NvImageSettings logo;
        private DrawerConnectionSettings drawer;

        public EscPosOptions(
          uint charactersPerLine,
          uint feedLinesCount,
          bool useCondensedFont,
          byte codePageTableNumber,
          Encoding textEncoding,
          QrCodeSettings qrCodeOptions,
          NvImageSettings logo,
          DrawerConnectionSettings drawer)
        {
            // A width of zero is rejected, because other code derives lengths from it, such as the
            // separator line written by Flush.
            if (charactersPerLine == 0U)
                throw new ArgumentOutOfRangeException(StringTable.GetString10());
            this.charactersPerLine = charactersPerLine;
            this.feedLinesCount = feedLinesCount;
            this.useCondensedFont = useCondensedFont;
            this.codePageTableNumber = codePageTableNumber;
            this.textEncoding = textEncoding ?? throw new ArgumentNullException(StringTable.GetString11());
            this.qrCodeOptions = qrCodeOptions ?? throw new ArgumentNullException(StringTable.GetString12());
            Logo = logo ?? throw new ArgumentNullException(StringTable.GetString13());
            Drawer = drawer ?? throw new ArgumentNullException(StringTable.GetString14());
        }

        public uint CharactersPerLine => charactersPerLine;

        public uint FeedLinesCount => feedLinesCount;

        public bool UseCondensedFont => useCondensedFont;

        public byte CodePageTableNumber => codePageTableNumber;

        public Encoding TextEncoding => textEncoding;

        public QrCodeSettings QrCodeOptions => qrCodeOptions;

        public NvImageSettings Logo
        {
            get => logo;
            private set => logo = value;
        }

        public DrawerConnectionSettings Drawer
        {
            get => drawer;
            private set => drawer = value;
        }

        /// <summary>
        /// Changes this instance in place. Call it on a DeepClone to leave the source options
        /// unchanged.
        /// </summary>
        public void ApplyOverrides(PosPrintingOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(StringTable.GetString9());
            // An empty options object returns early and leaves everything as it is.
            if (((PrintingOptions) options).GetIsEmpty())
                return;
            bool? openDrawer = options.OpenDrawer;
            if (openDrawer.HasValue)
                Drawer = new DrawerConnectionSettings(openDrawer.Value, Drawer.Connector);
            bool? printLogo = options.PrintLogo;
            byte? memoryAddress = options.LogoMemoryAddress;
            // Either logo override alone rebuilds the logo settings, taking the other value from
            // the current logo and always keeping the current mode.
            if (printLogo.HasValue || memoryAddress.HasValue)
            {
                // For example, with the current logo enabled at index 1, PrintLogo null and
                // LogoMemoryAddress 3, the result is enabled at index 3.
                bool enable = printLogo.HasValue ? printLogo.GetValueOrDefault() : Logo.Enabled;
                byte index = memoryAddress.HasValue ? memoryAddress.GetValueOrDefault() : Logo.Index;
                Logo = new NvImageSettings(enable, index, Logo.Mode);
            }
        }

        /// <summary>
        /// Builds options from stored printer settings, mapping the logo mode and drawer pin to
        /// their library types. A FontB setting turns on condensed output.
        /// </summary>
        public static EscPosOptions FromSettings(PosPrinterSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(StringTable.GetString3());
            Encoding encoding;
            try
            {
                // Any failure to resolve the code page name is rethrown as an
                // InvalidOperationException that names the code page and keeps the original
                // exception as its inner exception.
                encoding = Encoding.GetEncoding(settings.CodePageName);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(StringTable.GetString15() + settings.CodePageName + StringTable.GetString16(), ex);
            }
            QrCodeSettings qrCode = new QrCodeSettings(settings.QrCode.Mode, settings.QrCode.EnableMargin);
            PosPrinterLogoSettings logoSettings = settings.Logo;
            NvImageSettings logo = new NvImageSettings(logoSettings.Enabled, logoSettings.MemoryAddress, LogoModeMapper.ToNvImageMode(logoSettings.Mode));
            DrawerConnectionSettings drawer = new DrawerConnectionSettings(settings.Drawer.Enabled, DrawerPinMapper.ToConnector(settings.Drawer.Pin));
            return new EscPosOptions(settings.CharactersPerLine, settings.FeedLinesCount, settings.Font == EscPosFont.FontB, settings.CodePageTableNumber, encoding, qrCode, logo, drawer);
        }

        /// <summary>
        /// QR, logo and drawer settings are cloned, while the Encoding instance is shared. The
        /// constructor runs again, so all of its checks apply to the clone.
        /// </summary>
        public EscPosOptions DeepClone() => new EscPosOptions(CharactersPerLine, FeedLinesCount, UseCondensedFont, CodePageTableNumber, TextEncoding, QrCodeOptions.DeepClone(), Logo.DeepClone(), Drawer.DeepClone());

        object IDeepCloneable.DeepClone() => (object) DeepClone();
    }
}
