/*
 * Text layout helpers for fixed-width receipt lines. SplitLines breaks text at its line breaks and
 * hands each piece to WrapSingleLine, which wraps it word by word to a column count. JustifyLines
 * builds on SplitLines to put a second text flush right on the last line. The returned lines never
 * contain the line breaks themselves.
 */
#pragma warning disable CA1303 // Do not pass literals as localized parameters

using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Receipts.Printing
{
  internal static class TextWrapExtensions
  {
    /// <summary>
    /// Keeps the first length characters and returns a shorter text whole: "abcdef" with 3 gives
    /// "abc", and with 10 gives "abcdef".
    /// </summary>
    public static string Truncate(this string text, uint length)
    {
      return text.Substring(0, Math.Min(text.Length, (int)length));
    }

    public static string[] JustifyLines(this string text, uint length, char padding, string secondText)
    {
      if (text == null)
      {
        throw new ArgumentNullException(nameof(text));
      }

      if (length == 0)
      {
        throw new ArgumentOutOfRangeException(nameof(length));
      }

      if (secondText == null)
      {
        throw new ArgumentNullException(nameof(secondText));
      }

      int secondTextLength = secondText.Length;

      List<string> lines = text.SplitLines(length).ToList();

      string lastLine = lines.Last();
      // This is the room left after the last line plus one separating space. A uint minus an int
      // gives a long, so a last line already at full width yields -1 and takes the else branch.
      long remainingSpace = length - lastLine.Length - 1;

      if (remainingSpace >= secondTextLength)
      {
        // Example at width 20, with last line "Total" and second text "12.50": the remaining space
        // is 14. That gives 9 padding characters, a space and "12.50", for exactly 20 characters.
        string lastLineSuffix = new string(padding, (int)remainingSpace - secondTextLength) + " " + secondText;

        lines[lines.Count - 1] += lastLineSuffix;
      }
      else
      {
        // With no room left, the second text is right-aligned in a field of the full width through
        // a composite format such as "{0,20}" and wrapped onto lines of its own. A text longer
        // than the width gets no padding and is only wrapped.
        string[] additionalLines = string.Format(string.Format("{{0,{0}}}", length), secondText).SplitLines(length);

        lines.AddRange(additionalLines);
      }

      return lines.ToArray();
    }

    public static string[] SplitLines(this string text, uint length)
    {
      if (text == null)
      {
        throw new ArgumentNullException(nameof(text));
      }

      if (length == 0)
      {
        throw new ArgumentOutOfRangeException(nameof(length));
      }

      // One trailing line break is dropped first, so text ending in a newline does not produce an
      // extra empty last line.
      if (text.EndsWith(Environment.NewLine))
      {
        text = text.Substring(0, text.Length - 2);
      }
      else if (text.EndsWith("\n"))
      {
        text = text.Substring(0, text.Length - 1);
      }

      // Environment.NewLine is listed before "\n" so a CRLF pair splits once. Empty lines in the
      // middle are kept and come back as empty strings.
      string[] sourceLines = text.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
      List<string> destinationLines = new List<string>();

      foreach (var sourceLine in sourceLines)
      {
        destinationLines.AddRange(sourceLine.WrapSingleLine(length));
      }
      
      return destinationLines.ToArray();
    }

    /// <summary>
    /// Greedy word wrap of one line that has no line breaks. Text that fits is returned unchanged.
    /// Otherwise the words, split on spaces and tabs, are packed left to right, and the last line
    /// is always added, even when it is empty.
    /// </summary>
    private static string[] WrapSingleLine(this string text, uint length)
    {
      if (text == null)
      {
        throw new ArgumentNullException(nameof(text));
      }

      if (length <= 0)
      {
        throw new ArgumentOutOfRangeException(nameof(length));
      }

      if (text.Length <= length)
      {
        return new[]
        {
          text
        };
      }

      string[] sourceWords = text.Split(new char[] { ' ', '\t' });
      List<string> destinationLines = new List<string>();

      string line = string.Empty;

      foreach (var word in sourceWords)
      {
        // A line that reached exactly the width on the previous word is flushed before the next
        // word is considered.
        if (line.Length == length)
        {
          destinationLines.Add(line);

          line = string.Empty;
        }

        // Strict less-than leaves room for the joining space. At width 10, a 4-character line
        // takes a 5-character word (4 + 1 + 5 = 10) but not a 6-character one.
        if ((line.Length + word.Length) < length)
        {
          line += ((string.IsNullOrEmpty(line)) ? word : " " + word);
        }
        else if (word.Length <= length)
        {
          if (line.Length > 0)
          {
            destinationLines.Add(line);
          }
          
          line = word;
        }
        else
        {
          // A word longer than the width is cut into chunks. The first chunk fills what is left of
          // the current line after a space, and each line that reaches the width is flushed. At
          // width 10 with line "ab", a 15-letter word gives "ab" plus 7 letters, then a line with
          // the other 8.
          int wordIndex = 0;

          while (wordIndex < word.Length)
          {
            bool isLineEmpty = (line.Length == 0);

            long subLength = isLineEmpty ? length : length - line.Length - 1;

            int chunkLength = (int)Math.Min(word.Length - wordIndex, subLength);

            string chunk = word.Substring(wordIndex, chunkLength);

            line += isLineEmpty ? chunk : " " + chunk;

            if (line.Length == length)
            {
              destinationLines.Add(line);

              line = string.Empty;
            }

            wordIndex += chunkLength;
          }
        }
      }

      destinationLines.Add(line);

      return destinationLines.ToArray();
    }
  }
}
