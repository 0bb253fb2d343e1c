/*
 * Holds the PdfSharpCore page size and orientation that every page of a PDF receipt uses, and maps
 * them from the PDF printer configuration.
 */
using System;

using WellaLio.Infrastructure.Printing.Configuration;

using PdfSharpCore;

namespace EscPosRendering;

internal sealed class PageLayout
{
	private readonly PageSize pageSize;

	private readonly PageOrientation pageOrientation;

	/// <summary>
	/// The pair is fixed once constructed, and ReceiptDocument applies it to each page it adds.
	/// </summary>
	public PageLayout(PageSize size, PageOrientation orientation)
	{
		this.pageSize = size;
		this.pageOrientation = orientation;
	}

	public PageSize GetPageSize()
	{
		return pageSize;
	}

	public PageOrientation GetPageOrientation()
	{
		return pageOrientation;
	}

	/// <summary>
	/// Creates a new instance of the <see cref="PageLayout"/> class based on the specified configuration.
	/// </summary>
	public static PageLayout FromSettings(PdfPrinterSettings settings)
	{
		if (settings == null)
		{
			throw new ArgumentNullException(nameof(settings));
		}

		// A5 portrait is the default, kept when a setting is absent or holds a value that no case
		// below matches.
		var pageSize = PageSize.A5;
		var pageOrientation = PageOrientation.Portrait;

		if (settings != null)
		{
			if (settings.PageSize.HasValue)
			{
				switch (settings.PageSize.Value)
				{
					case PdfPageSize.A4: pageSize = PageSize.A4; break;
					case PdfPageSize.A5: pageSize = PageSize.A5; break;
				}
			}

			if (settings.PageOrientation.HasValue)
			{
				switch (settings.PageOrientation.Value)
				{
					case PdfPageOrientation.Portrait: pageOrientation = PageOrientation.Portrait; break;
					case PdfPageOrientation.Landscape: pageOrientation = PageOrientation.Landscape; break;
				}
			}
		}

		return new PageLayout(pageSize, pageOrientation);
	}
}
