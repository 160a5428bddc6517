/*
 * Parses key=value lines into a dictionary whose keys ignore case. A pending pair is stored when a
 * blank line, a "#" comment, the next pair or the end of the stream arrives. Lines without "="
 * extend the pending value on a new line. When a key repeats, the first value is kept.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace I18NPortable.Readers
{
	public class TextKvpReader : ILocaleReader
	{
		public Dictionary<string, string> Read(Stream stream)
		{
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			using (var reader = new StreamReader(stream))
			{
				string currentKey = null;
				string currentValue = null;

				while (!reader.EndOfStream)
				{
					string line = reader.ReadLine();
                    bool isSkipLine = string.IsNullOrWhiteSpace(line);
                    bool isCommentLine = !isSkipLine && line.Trim().StartsWith("#");
                    bool isKeyValuePair= !isSkipLine && !isCommentLine && line.Contains("=");

					if ((isSkipLine || isCommentLine || isKeyValuePair) &&
						currentKey != null && currentValue != null)
					{
						if (!result.ContainsKey(currentKey))
						{
							result.Add(currentKey, currentValue);
						}

						currentKey = null;
						currentValue = null;
					}

                    if (!isSkipLine && !isCommentLine)
					{
						if (isKeyValuePair)
						{
							// Splits at the first "=" only, so "a=b=c" gives key "a" and value
							// "b=c".
							string[] parts = line.Split(new char[] { '=' }, 2);
							currentKey = parts[0].Trim();
							currentValue = parts[1].Trim().UnescapeLineBreaks();
						}
						else
						{
							// A continuation line after a blank or comment line is dropped,
							// because the pending pair was already stored and cleared.
							if (currentKey != null && currentValue != null)
							{
								currentValue += Environment.NewLine + line.Trim().UnescapeLineBreaks();
							}
						}
					}
				}

				if (currentKey != null && currentValue != null)
				{
					if (!result.ContainsKey(currentKey))
					{
						result.Add(currentKey, currentValue);
					}
				}
			}

			return result;
		}
	}
}
