/*
 * Keeps printers keyed by name and serves lookups either by name or by a default name, which
 * starts as PrinterName.Pos. Add and GetPrinter lock the dictionary, so registration and lookup
 * can run on different threads. SetDefaultPrinterName does not check the name, so a default with
 * no registered printer fails only when GetDefaultPrinter looks it up. Add and
 * SetDefaultPrinterName return the registry, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using App.Serialization;
using WellaLio;
using WellaLio.Core.Printing;
using WellaLio.Core.Exceptions;
using IPrinter = App.Serialization.IPrinter;

namespace App.Printing;

internal sealed class PrinterRegistry : PrinterProvider
{
    private readonly Dictionary<PrinterName, IPrinter> mount;

    private PrinterName defName = PrinterName.Pos;

    public PrinterRegistry()
    {
        mount = new Dictionary<PrinterName, IPrinter>();
    }

    public override PrinterName DefaultPrinterName => defName;

    public PrinterRegistry Add( IPrinter value )
    {
        if ( value == null )
            throw new ArgumentNullException( nameof( value ) );

        var name = value.Name;

        lock( mount )
        {
            // A duplicate name throws instead of replacing the printer already registered.
            if ( mount.ContainsKey( name ) )
                throw new InvalidOperationException( $"既に設置されているプリンターです: {name}" );

            mount[name] = value;
        }

        return this;
    }

    public PrinterRegistry SetDefaultPrinterName( PrinterName value )
    {
        defName = value;
        return this;
    }

    public IPrinter GetDefaultPrinter()
    {
        return GetPrinter( DefaultPrinterName );
    }

    public override IPrinter GetPrinter( PrinterName value )
    {
        if ( (object)value == null )
            throw new ArgumentNullException( nameof( value ) );

        lock( mount )
        {
            // An unknown name throws PrinterNotFoundException, built from the name cast to string.
            if ( !mount.TryGetValue( value, out var printer ) )
                throw PrinterNotFoundException.Create( (string)value );

            return printer;
        }
    }
}
