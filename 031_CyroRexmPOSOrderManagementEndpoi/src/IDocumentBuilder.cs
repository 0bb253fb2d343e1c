/*
 * Contract for building a document step by step from text with optional format and alignment,
 * empty lines, separators and page breaks. Build then returns it as a named IDocument.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Math;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Models;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic
{
    internal interface IDocumentBuilder
    {
        #region Properties

        IFormatProvider FormatProvider { get; }

        DocumentBuilderOptions Options { get; }

        #endregion

        #region Methods

        void BeginDocument();

        void EndDocument();

        void AddLine();

        /// <summary>
        /// When format or alignment is left null, the implementing builder decides how the text is
        /// styled and placed.
        /// </summary>
        void AddText(string text, TextFormat? format = default, TextAlignment? alignment = default);

        void AddSeparator();

        void AddPageBreak();

        IDocument Build(string documentName);

        #endregion
    }
}
