/*
 * Pairs a selectable value with its display text; subclasses fix the value type and how the text
 * is built.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels
{
	internal abstract class SelectionOption<T>
	{
		public SelectionOption(T value, string description)
		{
			Value = value;
			Description = description;
		}

		public T Value { get; }

		public string Description { get; }
	}
}
