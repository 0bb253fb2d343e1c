/*
 * Builds a structured logging message template and its argument list side by side. Each named
 * parameter appends a {name} placeholder to the text and its value to the list, so placeholders
 * and values stay in the same order. For example, Append("User ", "Id", 5) gives the template
 * "User {Id}" with the values [5].
 */
using System.Collections.Generic;
using System.Text;

namespace WellaLio.API.Logging
{
	internal sealed class LogTemplateBuilder
	{
		private readonly StringBuilder _builder = new StringBuilder();
		private readonly List<object> _values = new List<object>();

		public LogTemplateBuilder(string? text = null)
		{
			if (text is not null)
				Append(text);
		}

		public LogTemplateBuilder Append(string text)
		{
			_builder.Append(text);
			return this;
		}

		public LogTemplateBuilder Append(string paramName, object paramValue)
		{
			_builder.Append("{" + paramName + "}");
			_values.Add(paramValue);
			return this;
		}

		public LogTemplateBuilder Append(string text, string paramName, object paramValue)
		{
			Append(text);
			Append(paramName, paramValue);
			return this;
		}

		public LogTemplateBuilder AppendLine(string text, string paramName, object paramValue)
		{
			Append(text, paramName, paramValue);
			AppendLine();
			return this;
		}

		public LogTemplateBuilder AppendLine()
		{
			_builder.AppendLine();
			return this;
		}

		/// <summary>
		/// Copies the collected values into a new array, so the builder can still be used
		/// afterwards.
		/// </summary>
		public string ToString(out object[] values)
		{
			values = _values.ToArray();
			return _builder.ToString();
		}
	}
}
